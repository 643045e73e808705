// Stand-in for the Unity engine: GameObject, a node of the scene tree holding components and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		Transform _transform;

		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			EngineLoop.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (!t._gameObject._activeSelf) return false;
				return !_destroyed;
			}
		}

		// The Unity 4 property: reads activeInHierarchy, sets the object's own flag.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now) EngineLoop.OnHierarchyActiveChanged(this, now);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform child in _transform._children.ToArray())
				child._gameObject.SetActiveRecursively(state);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }

		public Component AddComponent(string className)
		{
			Type t = EngineLoop.FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in _transform._children)
			{
				if (!includeInactive && !child._gameObject._activeSelf) continue;
				c = child._gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in _transform._children)
				child._gameObject.CollectInChildren(type, includeInactive, list);
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t._gameObject.activeInHierarchy) continue;
				Component c = t._gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!includeInactive && !t._gameObject.activeInHierarchy) continue;
				list.AddRange(t._gameObject.GetComponents(typeof(T)));
			}
			return Cast<T>(list.ToArray());
		}

		internal static T[] Cast<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
			return result;
		}

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Messages.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Messages.NoReceiver(this, methodName);
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = _transform; t != null; t = t._parent)
				if (t._gameObject.activeInHierarchy && Messages.Send(t._gameObject, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver) Messages.NoReceiver(this, methodName);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver) Messages.NoReceiver(this, methodName);
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool received = Messages.Send(this, methodName, parameter);
			foreach (Transform child in _transform._children.ToArray())
				if (child._gameObject.Broadcast(methodName, parameter)) received = true;
			return received;
		}

		public static GameObject Find(string name) { return EngineLoop.Find(name); }

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.AllGameObjects())
				if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
				if (go.activeInHierarchy && go.tag == tag) list.Add(go);
			return list.ToArray();
		}

		internal override void DestroyNow() { EngineLoop.DestroyGameObject(this); }
	}
}
