// Stand-in for Unity's player: scenes by build index and name, the frame loop that calls the magic
// methods found by name (Awake, Start, Update, LateUpdate, OnGUI, OnDestroy, OnLevelWasLoaded),
// Instantiate and Destroy, and the Time, Screen, Input, Application, PlayerPrefs and Debug that
// the game reads. Unity is not available here; host/ registers the scenes and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<string> sceneNames = new List<string>();
		private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		private static readonly List<GameObject> liveObjects = new List<GameObject>();
		private static readonly HashSet<Component> startedSet = new HashSet<Component>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		private static List<Component> pendingAwake;
		private static string pendingLevel;

		/// <summary>Exceptions thrown by scripts; logged and play goes on, as in Unity.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool quit;
		public static int loadedLevel = -1;
		public static string loadedLevelName = "";

		public static void RegisterScene(string name, Action build)
		{
			sceneNames.Add(name);
			sceneBuilders[name] = build;
		}

		public static IList<string> SceneNames { get { return sceneNames; } }

		public static IEnumerable<GameObject> Objects { get { return liveObjects.ToArray(); } }

		internal static void Register(GameObject go)
		{
			go.live = true;
			liveObjects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (!c.gameObject.live)
				return;
			if (pendingAwake != null)
				pendingAwake.Add(c);
			else if (c.gameObject.active)
				Call(c, "Awake");
		}

		/// <summary>Takes a built object out of the scene, so it is a prefab: never run, only cloned.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (GameObject o in Hierarchy(go))
			{
				o.live = false;
				liveObjects.Remove(o);
				if (pendingAwake != null)
					pendingAwake.RemoveAll(c => c.gameObject == o);
			}
			return go;
		}

		private static List<GameObject> Hierarchy(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform child in go.transform.children)
				list.AddRange(Hierarchy(child.gameObject));
			return list;
		}

		/// <summary>Builds a scene: objects made in build are awoken together once it returns.</summary>
		public static void Build(Action build)
		{
			pendingAwake = new List<Component>();
			try
			{
				build();
			}
			finally
			{
				List<Component> awake = pendingAwake;
				pendingAwake = null;
				foreach (Component c in awake)
					if (!c.destroyed && c.gameObject.active)
						Call(c, "Awake");
			}
		}

		/// <summary>Loads a scene at once (the host's start); the game's own loads wait for the frame's end.</summary>
		public static void LoadLevelNow(string name)
		{
			if (!sceneBuilders.ContainsKey(name))
				throw new ArgumentException("Level '" + name + "' is not in the build.");
			List<Component> survivors = new List<Component>();
			foreach (GameObject go in liveObjects.ToArray())
			{
				if (go.transform.root.gameObject.persistent)
					survivors.AddRange(go.components);
				else
					DestroyNow(go);
			}
			loadedLevel = sceneNames.IndexOf(name);
			loadedLevelName = name;
			Build(sceneBuilders[name]);
			foreach (Component c in survivors)
				if (!c.destroyed)
					Call(c, "OnLevelWasLoaded", loadedLevel);
		}

		internal static void LoadLevel(string name)
		{
			pendingLevel = name;
		}

		internal static void LoadLevel(int index)
		{
			if (index < 0 || index >= sceneNames.Count)
				throw new ArgumentException("Level " + index + " is not in the build.");
			pendingLevel = sceneNames[index];
		}

		public static void Frame()
		{
			Input.BeginFrame();
			List<Component> all = new List<Component>();
			foreach (GameObject go in liveObjects.ToArray())
				all.AddRange(go.components);
			foreach (Component c in all)
				if (Runs(c) && startedSet.Add(c))
					Call(c, "Start");
			foreach (Component c in all)
				if (Runs(c))
					Call(c, "Update");
			foreach (Component c in all)
				if (Runs(c) && c is Animation)
					((Animation)c).Advance(Time.deltaTime);
			foreach (Component c in all)
				if (Runs(c))
					Call(c, "LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once a frame here; Unity calls it several times a frame: for layout, for
			// repaint and once per input event.
			foreach (Component c in all)
				if (Runs(c))
					Call(c, "OnGUI");
			EndFrame();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		private static bool Runs(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.destroyed && !destroyQueue.Contains(c) && c.gameObject.active && (b == null || b.enabled);
		}

		private static void EndFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o is GameObject)
					DestroyNow((GameObject)o);
				else if (o is Component && !o.destroyed)
					DestroyComponent((Component)o);
			}
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(name);
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		private static void DestroyNow(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (Transform child in go.transform.children.ToArray())
				DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToArray())
				DestroyComponent(c);
			go.destroyed = true;
			liveObjects.Remove(go);
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
		}

		private static void DestroyComponent(Component c)
		{
			if (c.gameObject.live)
				Call(c, "OnDestroy");
			c.destroyed = true;
			startedSet.Remove(c);
			if (!(c is Transform))
				c.gameObject.components.Remove(c);
		}

		/// <summary>Copies a hierarchy: fresh components with their public fields copied, and
		/// references into the copied hierarchy pointed at the copies.</summary>
		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> fresh = new List<Component>();
			GameObject clone = CloneObject(source, null, map, fresh);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
					((Component)pair.Value).CopyState((Component)pair.Key);
				}
			foreach (Component c in fresh)
				if (!c.destroyed && c.gameObject.active)
					Call(c, "Awake");
			return clone;
		}

		private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> fresh)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				fresh.Add(copy);
			}
			foreach (Transform child in source.transform.children)
				CloneObject(child.gameObject, go.transform, map, fresh);
			return go;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					// Only public fields are copied, each as the value or reference it holds.
					// Unity also copies private fields marked SerializeField, and it gives the
					// clone fresh copies of serializable class instances and lists rather than
					// shared references.
					if (f.IsNotSerialized || f.IsInitOnly)
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null) && map.ContainsKey(o))
				return map[o];
			System.Array array = value as System.Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				System.Array copy = (System.Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		internal static void Call(Component c, string method, params object[] args)
		{
			MethodInfo m = Find(c.GetType(), method, args.Length);
			if (m == null && args.Length > 0)
			{
				m = Find(c.GetType(), method, 0);
				args = new object[0];
			}
			if (m == null)
				return;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Errors.Add(e.InnerException);
				Debug.Log(e.InnerException.GetType().Name + " in " + c.GetType().Name + "." + method + ": " + e.InnerException);
			}
		}

		private static MethodInfo Find(Type type, string name, int argc)
		{
			string key = type.FullName + "." + name + "/" + argc;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc)
					{
						found = m;
						break;
					}
			methodCache[key] = found;
			return found;
		}
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step, so Time.time grows by one thirtieth each frame; Unity measures deltaTime
		/// from real frame times.
		/// </summary>
		public static float deltaTime = 1f / 30f;
		public static float time;
		public static int frameCount;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640; Unity reports the size of the actual window or screen.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only these eight keys, numbered from zero; Unity's KeyCode has many more keys with other
		/// numeric values, so casts between keys and integers differ.
		/// </summary>
		Escape, A, D, S, W, Mouse0, Mouse1, Mouse2
	}

	/// <summary>Fed by the host before each frame; edges are against the previous frame.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> now = new HashSet<KeyCode>();
		private static HashSet<KeyCode> before = new HashSet<KeyCode>();

		public static Vector3 mousePosition;

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				held.Add(key);
			else
				held.Remove(key);
		}

		internal static void BeginFrame()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
	}

	public static class Application
	{
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// Only sets Engine.quit; Unity closes the player.
		/// </summary>
		public static void Quit() { Engine.quit = true; }
	}

	/// <summary>Kept in a file (one "key=value" a line), so saves survive a restart.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		private static string path;

		public static string FilePath
		{
			get { return path; }
			set
			{
				path = value;
				values.Clear();
				if (path != null && File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int eq = line.LastIndexOf('=');
						int v;
						if (eq > 0 && int.TryParse(line.Substring(eq + 1), out v))
							values[line.Substring(0, eq)] = v;
					}
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			// Each SetInt rewrites the whole file at once, and with no FilePath nothing is
			// written; Unity keeps changes in memory until Save is called or the application
			// quits.
			Save();
		}

		public static void Save()
		{
			if (path == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values)
				lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(path, lines);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		/// <summary>Draws in the editor's scene view only; nothing to draw here.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}
}
