// Plain stand-in of the engine's (Unity's) API, for running the scripts of src/ here: only the members
// that they call, written from those callers. Objects, components, transforms and attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// Only a null reference tests false here; in Unity a destroyed object also tests false and
		/// compares equal to null.
		/// </summary>
		public static bool operator true(Object o) => o is not null;
		public static bool operator false(Object o) => o is null;

		/// <summary>Takes a game object out of the scene at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			// A component passed here is ignored, whereas Unity removes that component from its
			// object.
			if (obj is GameObject gameObject) Engine.destroyed.Add(gameObject);
		}

		/// <summary>Copies a prefab into the scene: name, tag, layer, position, and each component with its fields.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var from = original as GameObject;
			// The copy keeps the prefab's exact name and gets no children, rotation or scale, and
			// its Awake waits for the next frame. Unity adds "(Clone)" to the name, copies the
			// hierarchy and calls Awake during Instantiate.
			var copy = new GameObject(from.name) { tag = from.tag, layer = from.layer };
			copy.transform.position = from.transform.position;
			foreach (var component in from.components.Where(c => c is not Transform))
			{
				var clone = copy.Add((Component)Activator.CreateInstance(component.GetType()));
				for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						field.SetValue(clone, field.GetValue(component));
			}
			return copy as T;
		}

		public static Object FindObjectOfType(Type type) => Engine.Live.SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
		public static T[] FindObjectsOfType<T>() where T : Component => Engine.Live.SelectMany(o => o.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		public string name, tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = Add(new Transform());
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;

		internal T Add<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new() => Add(new T());
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() where T : class =>
			GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public static GameObject Find(string name) => Engine.Live.FirstOrDefault(o => o.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live.FirstOrDefault(o => o.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the named method after a delay in scaled seconds.</summary>
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	public class Transform : Component
	{
		Transform m_Parent;
		float m_Angle;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get => m_Parent;
			set
			{
				var world = position;
				m_Parent?.children.Remove(this);
				m_Parent = value;
				value?.children.Add(this);
				position = world;
			}
		}

		/// <summary>The parent's world position plus the parent's scale times the local position.</summary>
		public Vector3 position
		{
			get
			{
				if (m_Parent == null) return localPosition;
				Vector3 at = m_Parent.position, scale = m_Parent.localScale;
				// Parent rotation is ignored here, unlike Unity, where a child's world position
				// turns with its parent.
				return new Vector3(at.x + scale.x * localPosition.x, at.y + scale.y * localPosition.y, at.z + localPosition.z);
			}
			set
			{
				if (m_Parent == null) { localPosition = value; return; }
				Vector3 at = m_Parent.position, scale = m_Parent.localScale;
				localPosition = new Vector3((value.x - at.x) / scale.x, (value.y - at.y) / scale.y, value.z - at.z);
			}
		}

		public Quaternion rotation => new Quaternion(0, 0, MathF.Sin(m_Angle * MathF.PI / 360), MathF.Cos(m_Angle * MathF.PI / 360));
		public Vector3 eulerAngles => new Vector3(0, 0, (m_Angle % 360 + 360) % 360);

		public Vector3 right
		{
			get => new Vector3(MathF.Cos(m_Angle * MathF.PI / 180), MathF.Sin(m_Angle * MathF.PI / 180), 0);
			set => m_Angle = MathF.Atan2(value.y, value.x) * 180 / MathF.PI;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => m_Angle += zAngle;
		/// <summary>
		/// Only direct children are matched by exact name; Unity also takes a slash-separated path.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) => m_Parameters[name] = value;
		public bool GetBool(string name) => m_Parameters.TryGetValue(name, out var value) && (bool)value;
		public void SetFloat(string name, float value) => m_Parameters[name] = value;
		public void SetInteger(string name, int value) => m_Parameters[name] = value;
		public int GetInteger(string name) => m_Parameters.TryGetValue(name, out var value) ? (int)value : 0;
	}

	public class Renderer : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		const float OrthographicSize = 5;

		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		/// <summary>Orthographic: the view is 2 × OrthographicSize high, centred on the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float high = OrthographicSize, wide = high * Screen.width / Screen.height;
			var at = transform.position;
			return new Vector3((position.x - at.x + wide) / (2 * wide) * Screen.width,
				(position.y - at.y + high) / (2 * high) * Screen.height, position.z - at.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}
}

namespace UnityEngine.Assertions.Must
{
	// A namespace only shows across assemblies through a type in it; src names this one in its usings alone.
	internal static class MustExtensions
	{
	}
}
