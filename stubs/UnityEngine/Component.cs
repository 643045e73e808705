// Stand-in for the Unity engine: Component, a part attached to a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return (object)_gameObject == null ? null : _gameObject.transform; } }

		public override string name
		{
			// A component made without a game object keeps a name of its own here; in Unity, a
			// component's name is always its game object's name.
			get { return (object)_gameObject == null ? base.name : _gameObject.name; }
			set { if ((object)_gameObject == null) base.name = value; else _gameObject.name = value; }
		}

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		// The Unity 4 property: the game object's active state.
		public bool active
		{
			get { return _gameObject.active; }
			set { _gameObject.active = value; }
		}

		public Renderer renderer { get { return _gameObject.renderer; } }
		public GUIText guiText { get { return _gameObject.guiText; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }

		internal override void DestroyNow() { EngineLoop.DestroyComponent(this); }
	}
}
