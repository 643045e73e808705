using UnityEngine;
using System.Collections;

namespace EVVELIA
{
	/// <summary>
	/// Banner naming the skill an enemy is about to use, with a mark for a preemptive skill; it
	/// fades in, stays, fades out and then calls done.
	/// </summary>
	public class EffectEnemySkill : MonoBehaviour
	{
		private const float FADE_TIME = 0.2f;
		private const float SHOW_TIME = 1.0f;

		public UILabel _labelSkillName;
		public GameObject _goPreemptive;

		private System.Action<string> _done;

		public void StartEffect(System.Action<string> done, staticdata.skillfix fix, bool preemptive)
		{
			_done = done;
			_labelSkillName.text = fix.skillname;
			if (_goPreemptive != null)
			{
				_goPreemptive.SetActive(preemptive);
			}
			TweenAlpha.Begin(gameObject, 0f, 0f);
			TweenAlpha ta = TweenAlpha.Begin(gameObject, FADE_TIME, 1f);
			VGEventDelegate.Set(ta.onFinished, delegate() {
				StartCoroutine(Hide());
			}, true);
		}

		private IEnumerator Hide()
		{
			yield return new WaitForSeconds(SHOW_TIME);
			TweenAlpha ta = TweenAlpha.Begin(gameObject, FADE_TIME, 0f);
			VGEventDelegate.Set(ta.onFinished, delegate() {
				_done("end");
			}, true);
		}
	}
}
