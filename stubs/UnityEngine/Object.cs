// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): just enough of Unity 4's behaviour for the game's scripts to run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed;
			bool bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Engine.Clone(go);
			var c = (Component)original;
			GameObject copy = Engine.Clone(c.gameObject);
			return copy.components[c.gameObject.components.IndexOf(c)];
		}
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!ReferenceEquals(obj, null)) Engine.ScheduleDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keep = true;
		}
		/// <summary>
		/// Only components are searched, so FindObjectOfType(typeof(GameObject)) returns null here,
		/// whereas Unity can return a GameObject.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			asset = Engine.buildingPrefab;
			var t = new Transform();
			t.go = this;
			components.Add(t);
			if (!asset) Engine.roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			// Only the inactive-to-active edge runs Engine.Activate. Turning an object off calls
			// nothing here, while Unity sends OnDisable to its enabled scripts.
			if (!was && activeInHierarchy) Engine.Activate(this);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T t) return t;
			return null;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			c.go = this;
			Engine.SerializerDefaults(c);
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		/// <summary>Calls the method on every script of the object; inactive objects get no messages.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && Engine.Call(mb, methodName, value == null ? new object[0] : new[] { value })) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Engine.Fail(new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name));
		}

		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				while (i >= 0 && t.parentT != null && t.parentT.name == parts[i]) { t = t.parentT; i--; }
				if (i < 0) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (parentT != null) parentT.children.Remove(this);
				else Engine.roots.Remove(go);
				parentT = value;
				if (value != null) value.children.Add(this);
				else if (!go.asset) Engine.roots.Add(go);
			}
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				// Enabling an awoken script on an active object calls OnEnable, but disabling
				// calls nothing, unlike Unity, which sends OnDisable.
				if (value && this is MonoBehaviour mb && go.activeInHierarchy && mb.awoken) Engine.Call(mb, "OnEnable", new object[0]);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time)
		{
			Engine.StartCoroutine(this, Engine.Delay(this, methodName, time)).keepsRunning = true;
		}
	}
}
