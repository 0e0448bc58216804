// Stand-in for the Unity engine's player loop and scene loading (not the engine): Awake on
// creation, Start before the first Update, Update each frame, then the animators, the 2D physics
// messages, Destroy at the end of the frame and Application.LoadLevel. The host side
// (Engine.RegisterScene, LoadScene, Step, Prefab, Reset) is what the example program and the
// tests drive in place of Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static int building;
		internal static string pendingScene;

		// The scene now loaded, and every exception a script threw (Unity logs them and goes on).
		public static string sceneName { get; private set; }
		public static readonly List<Exception> errors = new List<Exception>();

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		// A prefab: kept out of the scene (no messages, not found) until instantiated.
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.isPrefab = true;
			return g;
		}

		// Runs the code as a scene builder does: Awake waits until the objects are all made.
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			foreach (GameObject g in objects.ToArray()) AwakeTree(g);
		}

		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject g in objects.ToArray())
				if (g.InScene && g.transform.parent == null && !g.keep) Destroy(g);
			FlushDestroyed();
			Physics2D.contacts.Clear();
			sceneName = name;
			Time.levelLoadTime = Time.time;
			Build(scenes[name]);
			int index = sceneOrder.IndexOf(name);
			foreach (Component c in SceneBehaviours()) Send(c, "OnLevelWasLoaded", index);
		}

		public static void Step() { Step(1f / 60f); }

		/// <summary>
		/// Each Step sends only Awake, Start and Update, then runs the animators and 2D physics
		/// once, after Update. Unity also sends FixedUpdate, LateUpdate, OnEnable and OnDisable,
		/// and steps physics at fixedDeltaTime before Update.
		/// </summary>
		public static void Step(float seconds)
		{
			// Here deltaTime is the step scaled by timeScale, with no cap, while Unity clamps it
			// to Time.maximumDeltaTime.
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Component> behaviours = SceneBehaviours();
			foreach (Component c in behaviours) Awake(c);
			foreach (Component c in behaviours)
			{
				if (Runs(c) && !c.started)
				{
					c.started = true;
					Send(c, "Start");
				}
			}
			foreach (Component c in behaviours)
				if (Runs(c) && c.started) Send(c, "Update");
			foreach (GameObject g in SceneObjects())
				foreach (Animator a in g.GetComponents<Animator>())
					if (Runs(a)) a.Animate(Time.deltaTime);
			Physics2D.Simulate();
			FlushDestroyed();
			if (pendingScene != null) LoadScene(pendingScene);
			Input.EndFrame();
		}

		// Forgets every object, scene and setting, as a fresh start of the player would.
		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			Physics2D.colliders.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			pendingScene = null;
			sceneName = null;
			errors.Clear();
			Physics2D.contacts.Clear();
			Time.time = 0;
			Time.levelLoadTime = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.Reset();
			PlayerPrefs.UseFile(null);
			Social.Reset();
			MobileNativeRateUs.answer = MNDialogResult.DECLINED;
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject g in objects.ToArray())
				if (g.InScene && g.activeInHierarchy) yield return g;
		}

		static List<Component> SceneBehaviours()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in SceneObjects())
				foreach (Component c in g.components)
					if (c is MonoBehaviour) list.Add(c);
			return list;
		}

		static bool Runs(Component c)
		{
			return !c.destroyed && ((Behaviour)c).enabled && c.gameObject.InScene && c.gameObject.activeInHierarchy;
		}

		internal static bool ShouldAwake(GameObject g)
		{
			return building == 0 && g.InScene && g.activeInHierarchy;
		}

		internal static void AwakeTree(GameObject g)
		{
			if (!ShouldAwake(g)) return;
			foreach (Component c in g.components.ToArray()) Awake(c);
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
		}

		internal static void Awake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			if (c is MonoBehaviour) Send(c, "Awake");
		}

		// Calls a message method found by name, public or not, as Unity does.
		internal static void Send(Component c, string method, params object[] args)
		{
			Type type = c.GetType();
			string key = type.FullName + "." + method + "/" + args.Length;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (candidate.Name == method && candidate.GetParameters().Length == args.Length) m = candidate;
				}
				messages[key] = m;
			}
			if (m == null) return;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				errors.Add(e.InnerException);
				Console.WriteLine("Error: " + e.InnerException);
			}
		}

		internal static void SendToObject(GameObject g, string method, object arg)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && !g.destroyed) Send(c, method, arg);
		}

		internal static void Destroy(Object obj)
		{
			if (obj == null || pendingDestroy.Contains(obj)) return;
			pendingDestroy.Add(obj);
		}

		static void FlushDestroyed()
		{
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (obj is GameObject) DestroyNow((GameObject)obj);
				else if (obj is Component && !obj.destroyed) DestroyNow((Component)obj);
			}
		}

		static void DestroyNow(GameObject g)
		{
			if (g.destroyed) return;
			foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (Component c in g.components.ToArray()) DestroyNow(c);
			g.destroyed = true;
			g.transform.SetParentKeepingLocal(null);
			objects.Remove(g);
		}

		static void DestroyNow(Component c)
		{
			if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
			if (c is Collider2D) Physics2D.colliders.Remove((Collider2D)c);
		}

		internal static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			building++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			finally { building--; }
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			clone.transform.localRotation = source.transform.rotation;
			AwakeTree(clone);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name);
			g.layer = source.layer;
			g.active = source.activeSelf;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = g.Add(Engine.Create(c.GetType()));
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map).transform.SetParentKeepingLocal(g.transform);
			return g;
		}

		// A new component as Unity makes one: its serialized arrays and strings are empty, not null.
		internal static Component Create(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			if (type.Assembly == typeof(Object).Assembly) return c;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
				else if (f.FieldType.IsArray && IsSerializable(f.FieldType)) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			}
			return c;
		}

		// Unity copies a script's public fields; the engine's own components keep all their state.
		static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// For scripts, this copies only public fields holding arrays, primitives,
					// enums, strings, structs and Unity objects. Unity also copies private fields
					// marked SerializeField, List fields and Serializable classes, and it skips
					// structs without Serializable.
					if (f.IsInitOnly || (!engineType && (!f.IsPublic || !IsSerializable(f.FieldType)))) continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return IsSerializable(t.GetElementType());
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			Array array = value as Array;
			if (array == null) return value;
			Array copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}

		internal static T[] Collect<T>(GameObject g, bool children, Type type = null)
		{
			List<T> list = new List<T>();
			Collect(g, children, type ?? typeof(T), list, false);
			return list.ToArray();
		}

		internal static Component FindInChildren(GameObject g, Type type)
		{
			List<Component> list = new List<Component>();
			Collect(g, true, type, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		static void Collect<T>(GameObject g, bool children, Type type, List<T> list, bool first)
		{
			if (children && !g.activeSelf) return;
			foreach (Component c in g.components)
			{
				if (c.destroyed || !type.IsInstanceOfType(c)) continue;
				list.Add((T)(object)c);
				if (first) return;
			}
			if (!children) return;
			foreach (Transform child in g.transform.children)
			{
				if (first && list.Count > 0) return;
				Collect(child.gameObject, true, type, list, first);
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static float levelLoadTime;
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }

		// Host side: the pointer's screen position and button state for the next frame.
		public static void SetMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }

		public static void SetButton(int button, bool pressed)
		{
			if (pressed && !held[button]) down[button] = true;
			if (!pressed && held[button]) up[button] = true;
			held[button] = pressed;
		}

		internal static void EndFrame()
		{
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
		}

		internal static void Reset()
		{
			EndFrame();
			Array.Clear(held, 0, 3);
			mousePosition = Vector3.zero;
		}
	}

	public enum SystemLanguage { English }

	public static class Application
	{
		/// <summary>
		/// isEditor is always false and the language is always English here, while Unity reports
		/// whether it runs in the editor and gives the device's language.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		/// <summary>
		/// This only prints the address, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Opening " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		// Editor gizmo: nothing is drawn without the editor.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed 540 by 960 fields here, which the host may change; in Unity they are
		/// read-only and give the real screen size in pixels.
		/// </summary>
		public static int width = 540;
		public static int height = 960;
	}
}
