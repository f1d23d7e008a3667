// Stand-in for the Unity engine (UnityEngine.GameObject): components, active flags, tags, Find,
// SendMessage. Templates (prefabs from Resources.Load) are not part of any scene.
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
			// Any string is accepted and null or empty becomes Untagged; Unity rejects a tag that
			// is not defined.
			set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer { get; set; }

		public bool activeSelf => activeSelfFlag;

		public bool activeInHierarchy => activeSelfFlag && (tf.parentTf == null || tf.parentTf.gameObject.activeInHierarchy);

		/// <summary>Old name of activeInHierarchy.</summary>
		public bool active => activeInHierarchy;

		public void SetActive(bool value) => Engine.SetActive(this, value);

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

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (!c.isDestroyed && c is T t) list.Add(t);
			return list.ToArray();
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

		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, options);

		/// <summary>An active scene object by name, or by path ("Root/Child", "/Root/Child").</summary>
		public static GameObject Find(string name) => Engine.Find(name);

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
				if (go.tagValue == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}
