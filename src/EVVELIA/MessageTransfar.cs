/*
 * Turns UI button events into messages for RootController's button controller, each carrying the
 * root object's name and this object's name. With _useLongPress on, a press starts a timer that
 * Update checks every frame, sending ButtonLongPressed after 0.5 s unless the button is released
 * or dragged first. A long press or a drag of more than 20 units suppresses the click that
 * follows. With _useLongPress off, the flags stay false, so every click is forwarded.
 */
using UnityEngine;

namespace EVVELIA{
[AddComponentMenu("EVVELIA/Button/MessageTransfar")]
public class MessageTransfar : MonoBehaviour
{
	public bool _useLongPress;

	/// <summary>
	/// -1 means no press is being timed.
	/// </summary>
	float _pressTime;
	bool _isDown;
	bool _isLongPress;
	bool _isSwipe;

	float _movex;
	float _movey;

	float _LONG_PRESS_TIME = 0.5f;
	float _SWIPE_MOVE      = 20;




	// Use this for initialization
	void Start ()
	{
		//ロングプレス
		_pressTime = -1;
		_movex = 0;
		_movey = 0;
		_isDown = false;
		_isLongPress = false;
		_isSwipe = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!_useLongPress)
			return;
		
		//ロングプレス
		if (_pressTime == -1)
			return;
		
		if (!_isDown)
			return;
		
		if (_isSwipe)
			return;
		
		// A press at 10.0 s fires on the first frame after 10.5 s; clearing _pressTime makes it
		// fire once per press.
		if (Time.time > _pressTime + _LONG_PRESS_TIME) {
			_pressTime = -1;
			
			_isDown = false;
			_isLongPress = true;
			
			string[] strs = {
				transform.root.name,
				name
			};
			if (RootController.root.goButtonController != null) {
				RootController.root.goButtonController.SendMessage ("ButtonLongPressed", strs, SendMessageOptions.DontRequireReceiver);
			}
		}

	}

	// クリック
	void OnClick ()
	{
		// These flags are reset only by the next press down, so a long press or swipe blocks the
		// click that ends the same touch.
		if (_isLongPress)
			return;	//ロングプレスされたらクリックとみなさない
		
		if (_isSwipe)
			return;	//スワイプされたらクリックとみなさない
		
		string[] strs = {
			transform.root.name,
			name
		};
		
		if (RootController.root.goButtonController != null) {
			RootController.root.goButtonController.SendMessage ("ButtonClicked", strs, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnPress (bool isDown)
	{
		if (!_useLongPress)
			return;
		
		if (isDown) {
			//ロングプレス
			_movex = 0;
			_movey = 0;
			_isDown = true;
			_isLongPress = false;
			_isSwipe = false;
			_pressTime = Time.time;
		} else {
			_isDown = false;
		}
		
		// Sent on both press down and release, before any long press or click decision.
		RootController.root.goButtonController.SendMessage ("ButtonPress", isDown, SendMessageOptions.DontRequireReceiver);
	}

	void OnDrag (Vector2 delta)
	{
		if (!_useLongPress)
			return;
		
		// Absolute deltas add up, so back-and-forth motion counts: +15 then -10 in x totals 25,
		// past the limit of 20.
		_movex += System.Math.Abs (delta.x);
		_movey += System.Math.Abs (delta.y);
		
		if (_movex < -_SWIPE_MOVE || _movex > _SWIPE_MOVE || _movey < -_SWIPE_MOVE || _movey > _SWIPE_MOVE) {
			_isSwipe = true;
			
			// Once past the limit, every further drag event sends ButtonMove with that event's
			// delta.
			RootController.root.goButtonController.SendMessage ("ButtonMove", delta, SendMessageOptions.DontRequireReceiver);
		}

	}
}

}
