using UnityEngine;

/// <summary>
/// One live component of type T for the whole game. Instance returns the cached component while
/// it lives; otherwise the first live T in the scene; otherwise a new object named after T holding
/// a new T. The object made, or a found root object, is kept across scene loads
/// (DontDestroyOnLoad). It declares no engine messages: subclasses declare their own Awake/Init.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			// A destroyed component compares equal to null, so a destroyed cached one is found
			// again or replaced.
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
					// An Awake that reaches for Instance while AddComponent runs finds this
					// component through FindObjectsOfType above rather than making another.
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<T>();
				}
				else if (_instance.transform.parent == null)
				{
					// Only a root object can be kept; one found inside a scene's tree stays with it.
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}
}
