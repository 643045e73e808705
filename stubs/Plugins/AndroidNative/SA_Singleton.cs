// Stand-in for the Android Native plug-in's SA_Singleton: the one scene object of a plug-in manager, made on first use.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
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
