// Stand-in for the Unity player loop: the one static world of objects, the frame (Start, Update,
// coroutines, destroys, level loads), scene and prefab registration for the host, and the control
// surface that the host and the tests drive (frames, pause, quit, touches, keys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool buildingPrefab;
		static List<Component> pending;
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static Dictionary<string, object> java = new Dictionary<string, object>();
		static string levelToLoad;
		internal static int frame;

		/// <summary>Exceptions thrown by messages and coroutines, logged as Unity does; the frame goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static void Scene(string name, Action build) { scenes[name] = build; }

		public static GameObject Prefab(string path, Action<GameObject> build)
		{
			buildingPrefab = true;
			try
			{
				var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				build(root);
				prefabs[path] = root;
				return root;
			}
			finally { buildingPrefab = false; }
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		public static void RegisterJava(string className, object impl) { java[className] = impl; }

		public static void LoadLevel(string name)
		{
			foreach (GameObject go in roots.ToArray())
				if (!go.keep) DestroyNow(go);
			Application.loadedLevelName = name;
			pending = new List<Component>();
			try { scenes[name](); }
			finally
			{
				List<Component> built = pending;
				pending = null;
				foreach (Component c in built)
					if (c is MonoBehaviour mb && c.go.activeInHierarchy) Wake(mb);
			}
		}

		public static void Frame(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			List<MonoBehaviour> behaviours = FindAll<MonoBehaviour>().FindAll(mb => mb.enabled);
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start", new object[0]); }
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.destroyed && mb.go.activeInHierarchy && mb.enabled) Call(mb, "Update", new object[0]);
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy && !co.keepsRunning) { coroutines.Remove(co); co.done = true; }
				else if (co.stepped != frame && co.Ready()) co.Step();
			}
			foreach (GameObject go in Objects())
				foreach (Component c in go.components.ToArray())
				{
					if (c is Animator a) a.Tick();
					else if (c is Rigidbody2D body && go.activeInHierarchy) body.Tick();
				}
			for (int i = destroys.Count - 1; i >= 0; i--)
			{
				if (destroys[i].Value > Time.time) continue;
				Object o = destroys[i].Key;
				destroys.RemoveAt(i);
				DestroyNow(o);
			}
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadLevel(name);
			}
		}

		public static void Pause(bool pause) { Broadcast("OnApplicationPause", pause); }
		public static void Quit() { Broadcast("OnApplicationQuit", null); }

		static void Broadcast(string message, object arg)
		{
			foreach (GameObject go in Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb) Call(mb, message, arg == null ? new object[0] : new[] { arg });
		}

		/// <summary>Clears the world, its registrations and the input, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			roots.Clear(); coroutines.Clear(); destroys.Clear(); scenes.Clear(); prefabs.Clear(); Errors.Clear();
			levelToLoad = null;
			Application.loadedLevelName = string.Empty;
			Input.Clear();
		}

		public static void Touch(Vector2 screenPoint, TouchPhase phase) { Input.SetTouch(screenPoint, phase); }
		public static void ReleaseTouch() { Input.Clear(); }
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static Vector2 ScreenPoint(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

		/// <summary>Every component of type T on active objects, in hierarchy order.</summary>
		public static List<T> FindAll<T>() where T : class
		{
			var list = new List<T>();
			foreach (GameObject go in Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t) list.Add(t);
			return list;
		}

		internal static void RequestLevel(string name) { levelToLoad = name; }

		internal static IEnumerable<GameObject> Objects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) Collect(root.transform, list);
			return list;
		}
		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.go);
			foreach (Transform c in t.children) Collect(c, list);
		}

		internal static void Added(Component c)
		{
			if (c.go.asset) return;
			if (pending != null) { pending.Add(c); return; }
			if (c is MonoBehaviour mb && c.go.activeInHierarchy) Wake(mb);
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (pending != null) { if (!pending.Contains(c)) pending.Add(c); }
					else Wake(mb);
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.go.active) Activate(child.go);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", new object[0]); }
			if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", new object[0]);
		}

		internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		/// <summary>
		/// Unity sends OnDisable and OnDestroy to the behaviours of a destroyed object. This stub
		/// only marks them destroyed and detaches them, calling no message.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is Component c) { obj.destroyed = true; c.go.components.Remove(c); return; }
			var go = (GameObject)obj;
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.go);
			foreach (Component comp in go.components) comp.destroyed = true;
			go.destroyed = true;
			go.transform.parent = null;
			roots.Remove(go);
		}

		/// <summary>Calls a message on a behaviour by reflection; true when the behaviour has it.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = null;
			for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
				foreach (MethodInfo cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (cand.Name == name && cand.GetParameters().Length == args.Length) { m = cand; break; }
			if (m == null && args.Length == 1) return Call(mb, name, new object[0]);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			catch (ArgumentException e) { Fail(e); }
			return true;
		}

		internal static void Fail(Exception e)
		{
			Errors.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static IEnumerator Delay(MonoBehaviour mb, string name, float time)
		{
			yield return new WaitForSeconds(time);
			Call(mb, name, new object[0]);
		}

		/// <summary>Unity's serializer: null strings, arrays, lists and [Serializable] class fields get empty values (not dictionaries).</summary>
		internal static void SerializerDefaults(Component c)
		{
			if (c.GetType().Assembly == typeof(Engine).Assembly) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, string.Empty);
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsSerializable && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		/// <summary>Instantiate: copies the hierarchy and points references into the original at their clones.</summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			bool wasPrefab = buildingPrefab;
			buildingPrefab = false;
			GameObject copy = CopyTree(original, null, map);
			buildingPrefab = wasPrefab;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			if (copy.activeInHierarchy) ActivateClone(copy);
			return copy;
		}

		static void ActivateClone(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Added(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.go.active) ActivateClone(child.go);
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			go.active = src.active;
			go.tag = src.tag;
			if (parent != null) go.transform.parent = parent;
			go.transform.position = src.transform.position;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.go, go.transform, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only public fields of game scripts are copied. Unity also copies their
					// private [SerializeField] fields, which in a clone made here keep the value
					// the constructor gave them.
					if (!engineType && !f.IsPublic) continue;
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			if (src is Behaviour b) ((Behaviour)dst).enabledValue = b.enabledValue;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
			if (value is Array arr)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Any other reference, such as a [Serializable] class or a dictionary, ends up shared
			// by the original and the clone. Unity gives a clone its own copy of a serializable
			// class and does not copy a dictionary at all.
			return value;
		}
	}
}
