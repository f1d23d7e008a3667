// Stand-in for the Unity engine (UnityEngine.GameObject): components, active flags, tags, Find,
// SendMessage/BroadcastMessage. Templates (prefabs from Resources.Load) are not part of any scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tf;
		internal bool activeSelfFlag = true;
		internal bool isTemplate;
		internal bool keepOnLoad;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Engine.RegisterObject(this);
			tf = (Transform)Engine.CreateComponent(this, typeof(Transform));
			components.Add(tf);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => tf;
		public GameObject gameObject => this;

		public string tag
		{
			get { return tagValue; }
			set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer { get; set; }

		public bool activeSelf => activeSelfFlag;

		public bool activeInHierarchy => activeSelfFlag && (tf.parentTf == null || tf.parentTf.gameObject.activeInHierarchy);

		/// <summary>Old name of activeInHierarchy.</summary>
		public bool active => activeInHierarchy;

		public void SetActive(bool value) => Engine.SetActive(this, value);

		public bool CompareTag(string t) => tagValue == t;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, true);

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.isDestroyed && c is T t) return t;
			return default(T);
		}

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in components)
				if (!c.isDestroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (!c.isDestroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in Engine.ComponentsInTree(this, includeInactive))
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (Component c in Engine.ComponentsInTree(this, includeInactive))
				if (c is T t) return t;
			return default(T);
		}

		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			foreach (Component c in Engine.ComponentsInTree(this, includeInactive))
				if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (Component c in Engine.ComponentsInTree(this, includeInactive))
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform p = tf; p != null; p = p.parentTf)
			{
				if (!p.gameObject.activeInHierarchy) continue;
				T t = p.gameObject.GetComponent<T>();
				if (t != null) return t;
			}
			return default(T);
		}

		public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver, false);

		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver, false);

		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, options, false);

		public void BroadcastMessage(string methodName) => Engine.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver, true);

		public void BroadcastMessage(string methodName, object parameter) => Engine.SendMessage(this, methodName, parameter, SendMessageOptions.RequireReceiver, true);

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Engine.SendMessage(this, methodName, parameter, options, true);

		/// <summary>An active scene object by name, or by path ("Root/Child", "/Root/Child").</summary>
		public static GameObject Find(string name) => Engine.Find(name);

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tagValue == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tagValue == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
