/*
 * Shows the combo label. It plays sound effect 48, fades the label in over 0.1 s and moves it 50
 * units up over 1 s with easing, then fades it out over 0.1 s. _useFlag stays true from the start
 * until that fade-out ends, while the GameObject itself stays active.
 */
using UnityEngine;

namespace EVVELIA
{
	public class EffectCharaAttackCombo : MonoBehaviour
	{
		private Vector3 _startPos;

		public GameObject _combo;

		public bool _useFlag;

		public void StartEffect( Vector3 startPos )
		{
			RootController.root.soundController.PlaySE( 48, false, 1 );	//sound
			_useFlag = true;
			gameObject.SetActive(true);
			TweenAlpha.Begin( _combo, 0.1f, 1f );
			gameObject.transform.localPosition = startPos;
			Vector3 goalPos = new Vector3(startPos.x, startPos.y +50, startPos.z );
			TweenPosition tweenPos = TweenPosition.Begin( gameObject, 1f, goalPos );
			tweenPos.method = UITweener.Method.EaseOut;
			VGEventDelegate.Set( tweenPos.onFinished, delegate() {

				TweenAlpha tweenAlp = TweenAlpha.Begin( _combo, 0.1f, 0f );
				tweenAlp.method = UITweener.Method.EaseOut;
				VGEventDelegate.Set( tweenAlp.onFinished, delegate() {
					_useFlag = false;
				}, true );
			}, true );
		}
	}
}
