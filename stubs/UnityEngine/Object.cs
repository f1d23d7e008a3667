// Stand-in for the Unity engine (UnityEngine.Object): names, the engine's null rule (a destroyed object
// compares equal to null), Instantiate, Destroy, FindObjectsOfType, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool isDestroyed;
		string objectName;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() => objectName;
		internal virtual void SetName(string value) { objectName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

		internal Object ShallowCopy() => (Object)MemberwiseClone();

		public static Object Instantiate(Object original) => Prefabs.Instantiate(original, null, null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Prefabs.Instantiate(original, position, rotation);

		public static T Instantiate<T>(T original) where T : Object => (T)Prefabs.Instantiate(original, null, null);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Prefabs.Instantiate(original, position, rotation);

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.Destroy(obj);

		public static void DestroyImmediate(Object obj) => Engine.DestroyImmediate(obj);

		public static Object[] FindObjectsOfType(Type type) => Engine.FindObjectsOfType(type);

		public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
	}
}
