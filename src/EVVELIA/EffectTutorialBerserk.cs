using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Tutorial pointer at the berserk button: it pulses until the controller hides it.
	/// </summary>
	public class EffectTutorialBerserk : MonoBehaviour
	{
		public GameObject _goPointer;

		public void StartEffect()
		{
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			TweenScale ts = TweenScale.Begin(_goPointer, 0.5f, new Vector3(1.2f, 1.2f, 1f));
			ts.method = UITweener.Method.EaseInOut;
			ts.style = UITweener.Style.PingPong;
		}
	}
}
