// Plain stand-in of the engine's (Unity's) API, for running the scripts of src/ here: only the members
// that they call, written from those callers, and what example/ needs to drive it (scenes, frames, keys).
// No rendering, rotation in physics, friction or sound.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The scene and its frame loop, driven by the host program.</summary>
	public static class Engine
	{
		public const int FramesPerSecond = 60;
		internal static readonly List<GameObject> objects = new List<GameObject>(), destroyed = new List<GameObject>();
		internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static string sceneName, pending;
		static IDictionary<string, Action> s_Layouts;
		static float s_FixedTime;

		internal static IEnumerable<GameObject> Live => objects.Where(o => o.activeInHierarchy);
		internal static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);
		static List<MonoBehaviour> Running() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.started).ToList();

		/// <summary>Starts afresh: time, keys and prefabs cleared, and the first scene laid out by its layout.</summary>
		public static void Begin(IDictionary<string, Action> layouts, string firstScene)
		{
			Time.timeScale = 1;
			Time.time = Time.deltaTime = Time.smoothDeltaTime = Time.realtimeSinceStartup = s_FixedTime = 0;
			Input.Reset();
			Application.quitCalled = false;
			Resources.prefabs.Clear();
			destroyed.Clear();
			s_Layouts = layouts;
			Load(firstScene);
		}

		static void Load(string name)
		{
			objects.Clear();
			invokes.Clear();
			Physics2D.contacts.Clear();
			sceneName = name;
			pending = null;
			s_Layouts[name]();
		}

		/// <summary>One frame: Awake and Start, the fixed steps, Update, due Invoke calls, destroys, a pending scene load.</summary>
		public static void Frame()
		{
			const float frameTime = 1f / FramesPerSecond;
			Time.realtimeSinceStartup += frameTime;
			Time.deltaTime = Time.smoothDeltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;

			var fresh = Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.awoken).ToList();
			foreach (var behaviour in fresh)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
			foreach (var behaviour in fresh)
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}

			for (s_FixedTime += Time.deltaTime; s_FixedTime >= Physics2D.Step - 1e-5f; s_FixedTime -= Physics2D.Step)
			{
				Running().ForEach(b => Send(b, "FixedUpdate"));
				Physics2D.Simulate();
			}
			Running().ForEach(b => Send(b, "Update"));

			foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
			{
				invokes.Remove(call);
				if (objects.Contains(call.behaviour.gameObject)) Send(call.behaviour, call.method);
			}
			objects.RemoveAll(destroyed.Contains);
			destroyed.Clear();
			Input.EndFrame();
			if (pending != null) Load(pending);
		}

		internal static void Send(GameObject target, string message, object argument) =>
			target.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, argument));

		/// <summary>Calls a message by name, private or public; a script that lacks it is skipped.</summary>
		static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
		{
			var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : arguments, null);
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum KeyCode
	{
		W, UpArrow, LeftShift, J, M,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_HeldBefore = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName) => s_Axes.GetValueOrDefault(axisName);
		public static bool GetKey(KeyCode key) => s_Held.Contains(key);
		/// <summary>True only in the first frame that the key is down.</summary>
		public static bool GetKeyDown(KeyCode key) => s_Held.Contains(key) && !s_HeldBefore.Contains(key);

		public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) s_Held.Add(key);
			else s_Held.Remove(key);
		}

		internal static void EndFrame()
		{
			s_HeldBefore.Clear();
			s_HeldBefore.UnionWith(s_Held);
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_HeldBefore.Clear();
			s_Axes.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static bool quitCalled { get; internal set; }
		public static void Quit() => quitCalled = true;
	}

	public static class Screen
	{
		public static int width => 800;
		public static int height => 600;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path) => prefabs.GetValueOrDefault(path);

		/// <summary>Keeps a prefab under a path; it leaves the scene, so Find does not see it and it gets no messages.</summary>
		public static void Register(string path, GameObject prefab)
		{
			Engine.objects.Remove(prefab);
			prefabs[path] = prefab;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>At the end of the frame the scene's objects go and the named scene is laid out.</summary>
		public static void LoadScene(string sceneName) => Engine.pending = sceneName;
		public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		public float value, maxValue = 1;
	}

	public class ScrollRect : Behaviour
	{
		public Vector2 normalizedPosition;

		public float horizontalNormalizedPosition
		{
			get => normalizedPosition.x;
			set => normalizedPosition.x = value;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
