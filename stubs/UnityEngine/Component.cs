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

		public bool CompareTag(string tag) { return _gameObject.tag == tag; }

		public Renderer renderer { get { return _gameObject.renderer; } }
		public Camera camera { get { return _gameObject.camera; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public Collider collider { get { return _gameObject.collider; } }
		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Animation animation { get { return _gameObject.animation; } }
		public Light light { get { return _gameObject.light; } }
		public ParticleSystem particleSystem { get { return _gameObject.particleSystem; } }
		public GUIText guiText { get { return _gameObject.guiText; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return _gameObject.GetComponentInParent(type); }
		public T[] GetComponentsInParent<T>() { return _gameObject.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return _gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { _gameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { _gameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { _gameObject.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { _gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { _gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, parameter, options); }

		internal override void DestroyNow() { EngineLoop.DestroyComponent(this); }
	}
}
