// Plain stand-in of the engine's (Unity's) API, for running the scripts of src/ here: only the members
// that they call, written from those callers. 2D bodies, colliders as axis-aligned boxes, contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;

		/// <summary>A force acting over one fixed step.</summary>
		public void AddForce(Vector2 force) =>
			velocity = new Vector2(velocity.x + force.x * Physics2D.Step, velocity.y + force.y * Physics2D.Step);
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Vector2 size = new Vector2(1, 1);

		/// <summary>The axis-aligned box: left, bottom, right, top. A negative x scale mirrors the offset.</summary>
		internal (float x0, float y0, float x1, float y1) Box
		{
			get
			{
				var at = transform.position;
				float x = at.x + (transform.localScale.x < 0 ? -offset.x : offset.x), y = at.y + offset.y;
				// The size is not multiplied by the transform's scale and rotation is ignored,
				// unlike Unity, where a collider grows and turns with its transform.
				return (x - size.x / 2, y - size.y / 2, x + size.x / 2, y + size.y / 2);
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
	}

	/// <summary>
	/// Handled as the same axis-aligned box as BoxCollider2D, unlike Unity's rounded capsule.
	/// </summary>
	public class CapsuleCollider2D : Collider2D
	{
	}

	public class Collision2D
	{
		internal Collision2D(Collider2D other) => collider = other;
		public Collider2D collider { get; }
		public GameObject gameObject => collider.gameObject;
	}

	public static class Physics2D
	{
		internal const float Step = 0.02f;
		const float Touching = 1e-4f;
		internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
			Engine.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Reaches(c.Box, point, radius)).ToArray();

		static bool Reaches((float x0, float y0, float x1, float y1) box, Vector2 point, float radius)
		{
			float dx = Math.Clamp(point.x, box.x0, box.x1) - point.x, dy = Math.Clamp(point.y, box.y0, box.y1) - point.y;
			return dx * dx + dy * dy <= radius * radius;
		}

		static bool Overlap((float x0, float y0, float x1, float y1) a, (float x0, float y0, float x1, float y1) b) =>
			a.x0 <= b.x1 + Touching && b.x0 <= a.x1 + Touching && a.y0 <= b.y1 + Touching && b.y0 <= a.y1 + Touching;

		static bool HasBody(Collider2D c) => c.GetComponent<Rigidbody2D>() != null;

		/// <summary>One fixed step: gravity and motion, landing on solid colliders without a body, then the contact messages.</summary>
		internal static void Simulate()
		{
			var colliders = Engine.Colliders().ToList();
			foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * body.gravityScale * Step);
				var own = colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger).Select(c => (c, c.Box.y0)).ToList();
				body.transform.position += new Vector3(body.velocity.x * Step, body.velocity.y * Step, 0);
				foreach (var (collider, bottomBefore) in own)
					foreach (var ground in colliders.Where(c => !c.isTrigger && c.gameObject != body.gameObject && !HasBody(c)))
					{
						var (box, top) = (collider.Box, ground.Box);
						// Bodies only land on top of bodiless solid colliders here. Nothing blocks
						// them from the side or below, and bodies never push each other, unlike
						// Unity's solver.
						if (body.velocity.y <= 0 && bottomBefore >= top.y1 - Touching && box.y0 < top.y1 && box.x1 > top.x0 && box.x0 < top.x1)
						{
							body.transform.position += new Vector3(0, top.y1 - box.y0, 0);
							body.velocity = new Vector2(body.velocity.x, 0);
						}
					}
			}

			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !HasBody(a) && !HasBody(b) || !Overlap(a.Box, b.Box)) continue;
					now.Add((a, b));
					bool known = contacts.Contains((a, b));
					if (a.isTrigger || b.isTrigger)
					{
						if (known) continue;
						Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
						Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
					}
					else
						Touch(a, b, known ? "OnCollisionStay2D" : "OnCollisionEnter2D");
				}
			// Triggers get neither a stay nor an exit message here, whereas Unity sends
			// OnTriggerStay2D and OnTriggerExit2D.
			foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && !p.Item1.isTrigger && !p.Item2.isTrigger))
				Touch(a, b, "OnCollisionExit2D");
			contacts.Clear();
			contacts.UnionWith(now);
		}

		static void Touch(Collider2D a, Collider2D b, string message)
		{
			Engine.Send(a.gameObject, message, new Collision2D(b));
			Engine.Send(b.gameObject, message, new Collision2D(a));
		}
	}
}
