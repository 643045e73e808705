// Stand-in for the NGUI widget kit: UICamera, the event system that sends touches and clicks to the objects under a camera.
using System.Collections.Generic;
using UnityEngine;

// Nothing is touched on these machines: Click is the one way in. It sends what a tap sends
// (OnPress true, OnPress false, OnClick) to the scripts of the object it reaches.
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
	}

	static List<UICamera> list = new List<UICamera>();

	// The camera and touch of the event being sent.
	public static UICamera current;
	public static MouseOrTouch currentTouch;

	// Layers whose objects take events from this camera.
	public LayerMask eventReceiverMask = -1;

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	static int mLastFrame = -1;
	static GameObject mPressed;

	// The pointer the start holds: the object under it when it goes down gets OnPress(true), and OnPress(false)
	// when it is let go, as NGUI's touch processing sends them (once a frame, whichever camera runs first).
	void Update()
	{
		if (mLastFrame == Time.frameCount) return;
		mLastFrame = Time.frameCount;
		RaycastHit hit;
		if (Input.GetMouseButtonDown(0) && Raycast(Input.mousePosition, out hit))
		{
			mPressed = hit.collider.gameObject;
			mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (!Input.GetMouseButton(0) && mPressed != null)
		{
			GameObject released = mPressed;
			mPressed = null;
			released.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Layers this camera both sees and sends events to.
	int receivingMask
	{
		get
		{
			int mask = eventReceiverMask;
			Camera cam = cachedCamera;
			if (cam != null) mask &= cam.cullingMask;
			return mask;
		}
	}

	// The camera that sends events to this object: of the enabled UICameras whose masks hold the
	// object's layer, the one drawn last. With no UICamera in the scene at all, a lone widget
	// still takes the click.
	static bool FindReceiver(GameObject go, out UICamera cam)
	{
		cam = null;
		bool any = false;
		list.RemoveAll(c => c == null);
		for (int i = 0; i < list.Count; ++i)
		{
			UICamera c = list[i];
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
			any = true;
			if ((c.receivingMask & (1 << go.layer)) == 0) continue;
			if (cam == null || Depth(c) > Depth(cam)) cam = c;
		}
		return cam != null || !any;
	}

	static float Depth(UICamera c)
	{
		return c.cachedCamera != null ? c.cachedCamera.depth : 0f;
	}

	// Whether a tap can reach the object: it is shown, its collider (if any) is on, its button
	// (if any) is enabled, and a camera sends events to its layer. The start asks it as a touch screen would.
	public static bool CanReceive(GameObject go, out UICamera cam)
	{
		cam = null;
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return false;
		return FindReceiver(go, out cam);
	}

	// Taps the object; false when the tap cannot reach it.
	public static bool Click(GameObject go)
	{
		UICamera cam;
		if (!CanReceive(go, out cam)) return false;

		MouseOrTouch touch = new MouseOrTouch();
		touch.current = go;
		touch.pressed = go;
		UICamera prevCamera = current;
		MouseOrTouch prevTouch = currentTouch;
		current = cam;
		currentTouch = touch;

		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

		current = prevCamera;
		currentTouch = prevTouch;
		return true;
	}

	// Taps the object of that name ("a/b" names a path, as GameObject.Find takes it). Of several
	// objects with the name, the one a tap can reach under the camera drawn last is taken.
	public static bool Click(string objectName)
	{
		if (objectName.IndexOf('/') >= 0) return Click(GameObject.Find(objectName));

		GameObject best = null;
		float bestDepth = float.MinValue;
		Transform[] all = Object.FindObjectsOfType<Transform>();
		for (int i = 0; i < all.Length; ++i)
		{
			GameObject go = all[i].gameObject;
			if (go.name != objectName) continue;
			UICamera cam;
			if (!CanReceive(go, out cam)) continue;
			float depth = cam != null ? Depth(cam) : 0f;
			if (best == null || depth >= bestDepth)
			{
				best = go;
				bestDepth = depth;
			}
		}
		return best != null && Click(best);
	}

	// The object under the screen point: of the cameras sending events, the one drawn last that has an active object
	// with an enabled collider under the point; of its objects, the one with the widget drawn on top. A box collider
	// covers its center and size in the object's own units.
	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		hit = new RaycastHit();
		list.RemoveAll(c => c == null);
		List<UICamera> cams = list.FindAll(c => c.enabled && c.gameObject.activeInHierarchy && c.cachedCamera != null);
		cams.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
		Collider[] colliders = Object.FindObjectsOfType<Collider>();
		foreach (UICamera cam in cams)
		{
			Vector3 world = cam.cachedCamera.ScreenToWorldPoint(new Vector3(inPos.x, inPos.y, 0f));
			int topDepth = int.MinValue;
			foreach (Collider col in colliders)
			{
				if (!col.enabled || !col.gameObject.activeInHierarchy || (cam.receivingMask & (1 << col.gameObject.layer)) == 0) continue;
				BoxCollider box = col as BoxCollider;
				Vector3 local = col.transform.InverseTransformPoint(world);
				Vector3 center = box != null ? box.center : Vector3.zero, size = box != null ? box.size : Vector3.one;
				if (Mathf.Abs(local.x - center.x) > size.x * 0.5f || Mathf.Abs(local.y - center.y) > size.y * 0.5f) continue;
				UIWidget w = col.GetComponent<UIWidget>();
				int depth = w != null ? w.depth : 0;
				if (hit.collider != null && depth <= topDepth) continue;
				hit.collider = col;
				topDepth = depth;
			}
			if (hit.collider != null) return true;
		}
		return false;
	}
}
