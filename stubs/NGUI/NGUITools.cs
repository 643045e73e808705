// Stand-in for the NGUI widget kit: NGUITools, helpers for adding, destroying and finding UI objects.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, at the parent's origin with no rotation and unit scale, on the
	// parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Puts the object and everything under it on the layer.
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	// A destroyed object is taken out of its parent at once, so the parent's children no longer
	// count it in this frame.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// The first active camera that draws the layer.
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		// The cameras that send UI events come first.
		foreach (UICamera ui in Object.FindObjectsOfType<UICamera>())
			if (ui.cachedCamera != null && (ui.cachedCamera.cullingMask & layerMask) != 0) return ui.cachedCamera;
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; ++i)
		{
			Camera cam = cameras[i];
			if ((cam.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}

	// The component on the object or the nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
