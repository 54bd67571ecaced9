// Stand-in for the Unity engine's player loop, scenes, assets, time, input, preferences and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
	/// <summary>
	/// The host registers scenes and builds them inside Build; Frame runs one frame of the loop.
	/// </summary>
	public static class Engine
	{
		internal class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public float at;
			public int frame;
		}

		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>(), routines = new List<Pending>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string nextScene;
		static int frame;

		public static string scene { get; private set; }
		public static bool building { get; private set; }
		public static bool quit { get; internal set; }

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void Build(Action build)
		{
			building = true;
			try {
				build();
			} finally {
				building = false;
			}
		}

		/// <summary>Destroys every object, asset and registration, for a fresh start.</summary>
		public static void Reset()
		{
			all.ToList().ForEach(g => g.kept = false);
			all.Where(g => g.transform.parent == null).ToList().ForEach(Destroy);
			scenes.Clear();
			Resources.assets.Clear();
			nextScene = null;
			quit = false;
			Time.time = Time.timeSinceLevelLoad = 0;
			Time.timeScale = 1;
			AudioListener.pause = false;
			Input.acceleration = Vector3.zero;
			Physics.touching.Clear();
		}

		internal static void RequestLoad(string name) => nextScene = name;

		public static void LoadScene(string name)
		{
			foreach (var g in Roots().Where(g => !g.kept)) {
				Destroy(g);
			}
			scene = name;
			Time.timeSinceLevelLoad = 0;
			Build(scenes[name]);
			foreach (var g in Roots()) {
				Wake(g, false);
			}
			Starts();
		}

		public static void Frame()
		{
			frame++;
			// Every frame here lasts 0.02 s scaled by timeScale, and FixedUpdate and the physics
			// step run exactly once in it; in Unity, deltaTime follows the real frame time and
			// FixedUpdate runs as many times as whole fixed steps fit, possibly none.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Starts();
			Each("FixedUpdate");
			Physics.Step();
			Starts();
			Each("Update");
			foreach (var p in invokes.ToList()) {
				if (invokes.Contains(p) && p.at <= Time.time) {
					invokes.Remove(p);
					Call(p.owner, p.method);
				}
			}
			foreach (var p in routines.ToList()) {
				if (routines.Contains(p) && p.frame < frame && p.at <= Time.time) {
					Step(p);
				}
			}
			Each("LateUpdate");
			Renderer.CheckVisibility();
			if (nextScene != null) {
				var name = nextScene;
				nextScene = null;
				LoadScene(name);
			}
		}

		static List<GameObject> Roots() => all.Where(g => g.transform.parent == null && !g.asset).ToList();

		static IEnumerable<GameObject> Tree(GameObject g) =>
			g.active ? new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject))) : Enumerable.Empty<GameObject>();

		/// <summary>Every active object of the loaded scene, parents before children.</summary>
		internal static IEnumerable<GameObject> Live() => Roots().SelectMany(Tree);

		static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		static bool Runs(Behaviour b) => !b.Gone && b.enabled && b.gameObject.activeInHierarchy;

		static void Starts()
		{
			foreach (var b in Behaviours()) {
				if (b.awakened && !b.started && Runs(b)) {
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void Each(string message)
		{
			foreach (var b in Behaviours()) {
				if (b.started && Runs(b)) {
					Call(b, message);
				}
			}
		}

		/// <summary>Awakes what was never awake; when the object has just turned active, enables the rest.</summary>
		internal static void Wake(GameObject g, bool turnedActive)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) {
				if (!g.active || g.destroyed) {
					return;
				}
				if (!b.awakened) {
					b.awakened = true;
					Call(b, "Awake");
					if (b.enabled && !g.destroyed) {
						Call(b, "OnEnable");
					}
				} else if (turnedActive && b.enabled) {
					Call(b, "OnEnable");
				}
			}
			foreach (Transform child in g.transform) {
				if (child.gameObject.active) {
					Wake(child.gameObject, turnedActive);
				}
			}
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) {
				routines.RemoveAll(p => p.owner == b);
				if (b.awakened && b.enabled) {
					Call(b, "OnDisable");
				}
			}
			foreach (Transform child in g.transform) {
				if (child.gameObject.active) {
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void Destroy(GameObject g)
		{
			if (g.activeInHierarchy && !g.asset) {
				Deactivate(g);
			}
			g.transform.SetParent(null, false);
			Forget(g);
		}

		static void Forget(GameObject g)
		{
			g.destroyed = true;
			all.Remove(g);
			invokes.RemoveAll(p => p.owner.gameObject == g);
			routines.RemoveAll(p => p.owner.gameObject == g);
			foreach (Transform child in g.transform) {
				Forget(child.gameObject);
			}
		}

		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			if (!methods.TryGetValue((type, name, parameters), out var m)) {
				for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
				}
				methods[(type, name, parameters)] = m;
			}
			return m;
		}

		/// <summary>Calls a message method by name; like the engine, an exception is logged and the frame goes on.</summary>
		static void Run(MethodInfo m, object target, object[] args)
		{
			try {
				m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		internal static void Call(Behaviour b, string name)
		{
			var m = Find(b.GetType(), name, 0);
			if (m != null) {
				Run(m, b, null);
			}
		}

		internal static bool Send(GameObject g, string name, object value)
		{
			bool received = false;
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) {
				var m = Find(b.GetType(), name, value == null ? 0 : 1) ?? Find(b.GetType(), name, value == null ? 1 : 0);
				if (m != null) {
					received = true;
					Run(m, b, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
			return received;
		}

		internal static void Step(Pending p)
		{
			bool more;
			try {
				more = p.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				more = false;
			}
			routines.Remove(p);
			if (more) {
				p.frame = frame;
				// Only WaitForSeconds delays a routine; any other yielded value, a nested
				// IEnumerator included, resumes it on the next frame, while Unity first runs a
				// yielded IEnumerator or Coroutine to its end and honours its other yield
				// instructions.
				p.at = Time.time + (p.routine.Current is WaitForSeconds w ? w.seconds : 0);
				routines.Add(p);
			}
		}

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = original as GameObject;
			// A component or any other non-GameObject is refused here as if it were null; Unity's
			// Instantiate also clones a component, together with its object, and other assets.
			if (!source) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var map = new Dictionary<Object, Object>();
			var copy = Clone(source, null, map);
			foreach (var pair in map.Where(p => p.Key is Component).ToList()) {
				CopyFields(pair.Key, pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// While Engine.building, as inside a scene build, the copy is left unawoken for
			// LoadScene's own Wake pass; Unity awakes an active copy inside Instantiate itself.
			if (!building && copy.active) {
				Wake(copy, false);
			}
			return copy;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(source.name) { tag = source.tag, active = source.active };
			g.transform.SetParent(parent, false);
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (var c in source.components.Skip(1)) {
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform) {
				Clone(child.gameObject, g.transform, map);
			}
			return g;
		}

		/// <summary>Copies the inspector fields: public ones and those marked SerializeField.</summary>
		static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (var t = source.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) {
						f.SetValue(target, Remap(f.GetValue(source), map));
					}
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value) {
				case Object o:
					return map.TryGetValue(o, out var copy) ? copy : o;
				case Array a:
					var array = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++) {
						array.SetValue(Remap(a.GetValue(i), map), i);
					}
					return array;
				case IList l when l.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(l.GetType());
					foreach (var x in l) {
						list.Add(Remap(x, map));
					}
					return list;
				// A [Serializable] class is copied one level deep only, so objects it holds stay
				// shared with the original and Object references inside it are not remapped;
				// Unity's serialization also copies nested fields and points references within the
				// cloned hierarchy at the clones.
				case object x when x.GetType().IsClass && x.GetType().IsDefined(typeof(SerializableAttribute), false) && !(x is string):
					return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(x, null);
				default:
					return value;
			}
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Registers an asset; a GameObject and its children leave the scene for good.</summary>
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject g) {
				MarkAsset(g);
			}
		}

		static void MarkAsset(GameObject g)
		{
			g.asset = true;
			foreach (Transform child in g.transform) {
				MarkAsset(child.gameObject);
			}
		}

		public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
	}

	public static class Time
	{
		public static float deltaTime, time, timeSinceLevelLoad, timeScale = 1;
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer here, whatever the machine; Unity reports the platform that is
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static void LoadLevel(string name) => Engine.RequestLoad(name);
		public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
		public static void Quit() => Engine.quit = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
		public static void LogError(object message) => Console.WriteLine("error: " + message);
	}

	/// <summary>Values live in a text file: one key a line, as type, tab, key, tab, value.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static void Load(string path)
		{
			file = path;
			values.Clear();
			foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0]) {
				var part = line.Split('\t', 3);
				if (part.Length == 3) {
					values[part[1]] = part[0] == "int" ? int.Parse(part[2], CultureInfo.InvariantCulture)
						: part[0] == "float" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
				}
			}
		}

		public static void Save()
		{
			File.WriteAllLines(file, values.Select(p => (p.Value is int ? "int" : p.Value is float ? "float" : "string")
				+ "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>The host sets the input for a frame.</summary>
	public static class Input
	{
		public static Vector3 acceleration;
		internal static Touch[] touches = new Touch[0];
		internal static KeyCode keyDown;

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;
	}
}
