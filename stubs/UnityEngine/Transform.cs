// Stand-in for the Unity engine: Transform, the position, rotation and scale of a GameObject and its place in the tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public bool hasChanged = true;

		internal Transform() { }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; hasChanged = true; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; hasChanged = true; } }

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(_localPosition); }
			set { localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return _parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent) return;
			for (Transform t = parent; t != null; t = t._parent)
				if (t == this)
				{
					Debug.LogError("Cannot make a transform its own descendant");
					return;
				}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = _gameObject.activeInHierarchy;
			if (_parent != null) _parent._children.Remove(this);
			_parent = parent;
			if (parent != null) parent._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				if (parent == null) localScale = scale;
				else
				{
					Vector3 ps = parent.lossyScale;
					localScale = new Vector3(ps.x == 0f ? 0f : scale.x / ps.x, ps.y == 0f ? 0f : scale.y / ps.y, ps.z == 0f ? 0f : scale.z / ps.z);
				}
			}
			bool nowActive = _gameObject.activeInHierarchy;
			if (wasActive != nowActive) EngineLoop.OnHierarchyActiveChanged(_gameObject, nowActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null) t = t._parent;
				return t;
			}
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) { return _children[index]; }

		public int GetSiblingIndex() { return _parent == null ? EngineLoop.RootIndex(this) : _parent._children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t._parent)
				if (t == parent) return true;
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in _children.ToArray()) child.SetParent(null, true);
		}

		// A path of child names separated by '/', below this transform; inactive children count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t._children)
					if (c._gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position += translation;
			else position += TransformDirection(translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo) { position += relativeTo == null ? translation : relativeTo.TransformDirection(translation); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = _localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 position) { return worldToLocalMatrix.MultiplyPoint3x4(position); }
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
		public Vector3 TransformVector(Vector3 vector) { return localToWorldMatrix.MultiplyVector(vector); }
		public Vector3 InverseTransformVector(Vector3 vector) { return worldToLocalMatrix.MultiplyVector(vector); }
	}
}
