// Stand-in for Stan's Assets (SA.Common.Pattern.Singleton<T>): one live component of type T. Instance
// returns the live one, or the first found in the scene, or a new object named after T holding a
// new T; the object is kept across scene loads.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = null;
					Object[] objects = Object.FindObjectsOfType(typeof(T));
					for (int i = 0; i < objects.Length; ++i)
					{
						T found = objects[i] as T;
						if (found != null)
						{
							_instance = found;
							break;
						}
					}
					if (_instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<T>();
					}
					else
					{
						DontDestroyOnLoad(_instance.gameObject);
					}
				}
				return _instance;
			}
		}
	}
}
