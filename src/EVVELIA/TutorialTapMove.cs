/*
 * Pulses this object's scale in an endless loop as a tap hint: enabling snaps it to 0.8, each
 * cycle eases to 0.8 then back to 1 over 0.3s apiece, waits one second, and repeats.
 */
using UnityEngine;
using System.Collections;
namespace EVVELIA
{
	public class TutorialTapMove : MonoBehaviour {
		private const float _TOUCH_SCALE = 0.8f;
		private const float _MOVE_TIME = 0.3f;
		private Vector3 _vecTouchScale;

		private void OnEnable(){
			// Uniform 0.8 scale reused as every cycle's shrink target.
			_vecTouchScale = new Vector3 (_TOUCH_SCALE, _TOUCH_SCALE, _TOUCH_SCALE);
			gameObject.transform.localScale = _vecTouchScale;

			ScaleTouch ();
		}

		private void ScaleTouch(){
			TweenScale ts = TweenScale.Begin (gameObject, _MOVE_TIME, _vecTouchScale);
			ts.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set (ts.onFinished, delegate() {
				ScaleRelease();
			}, true);
		}
		private void ScaleRelease(){
			TweenScale ts = TweenScale.Begin (gameObject, _MOVE_TIME, Vector3.one);
			ts.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set (ts.onFinished, delegate() {
				// Started by string name, so renaming MoveWait breaks the loop without a compile
				// error.
				StartCoroutine("MoveWait");
			}, true);
		}
		private IEnumerator MoveWait(){
			yield return new WaitForSeconds(1f);

			ScaleTouch();
		}
	}
}
