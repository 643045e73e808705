// Stand-in for the iOS Native plug-in's ISN_Singleton: the one scene object of a plug-in manager, made on first use.
using UnityEngine;

public abstract class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null) {
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	public static T Instance
	{
		get { return instance; }
	}
}
