/*
 * Gives each MonoBehaviour subclass one shared instance, found in the scene on first access or
 * created as a new GameObject that persists across scene loads.
 */
using UnityEngine;

public class SingletonWithMonBehaviour<T> : MonoBehaviour where T : SingletonWithMonBehaviour<T>
{
	public static T Instance
	{
		get
		{
			return mInstance;
		}
	}

	protected static T mInstance
	{
		get
		{
			if (!_mInstance)
			{
				T[] managers = FindObjectsOfType(typeof(T)) as T[];
				// When several copies exist, all of them are destroyed and a fresh one is built
				// below, so state on those copies is lost. A single found copy is renamed but not
				// made persistent.
				if (managers.Length != 0)
				{
					if (managers.Length == 1)
					{
						_mInstance = managers[0];
						_mInstance.gameObject.name = typeof(T).Name;
						return _mInstance;
					}
					else
					{
						Debug.LogError("You have more than one " + typeof(T).Name +
									   " in the scene. You only need 1, it's a singleton!");
						foreach (T manager in managers)
						{
							Destroy(manager.gameObject);
						}
					}
				}

				var managerObject = new GameObject(typeof(T).Name, typeof(T));
				_mInstance = managerObject.GetComponent<T>();
				DontDestroyOnLoad(managerObject);
			}
			return _mInstance;
		}
		set
		{
			_mInstance = value;
		}
	}
	private static T _mInstance;
}
