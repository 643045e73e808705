/*
 * Drives one action pip: its count graphic, a flash overlay and two bonus icons. SetBonusActive
 * shows at most one icon, picked by the type stored through SetBonus, so SetBonus should come
 * before ForceOn or FlashOn. Off hides the count and both icons.
 */
using UnityEngine;

namespace DD
{
	public class BattleActionCountOne : MonoBehaviour
	{
		public GameObject _goCount;
		public GameObject _goFlash;
		private DDBattle.BattleActor.BONUS_TYPE _bonus;
		public GameObject _goBonusAttack;
		public GameObject _goBonusHP;

		public void SetBonus(DDBattle.BattleActor.BONUS_TYPE bonus)
		{
			_bonus = bonus;
		}

		public void ForceOn()
		{
			_goCount.SetActive(true);
			_goFlash.SetActive(false);
			this.SetBonusActive(true);
		}

		public void Off()
		{
			_goCount.SetActive(false);
			this.SetBonusActive(false);
		}

		public void FlashOn()
		{
			_goCount.SetActive(true);
			_goFlash.SetActive(true);
			// Snaps the overlay to alpha 0 at once, so the 0.1 second rise to full starts from
			// transparent.
			TweenAlpha.Begin(_goFlash, 0f, 0f);
			TweenAlpha tweenAlpha = TweenAlpha.Begin(_goFlash, 0.1f, 1f);
			VGEventDelegate.Set(tweenAlpha.onFinished, new EventDelegate.Callback(OnFinishFlash), true);
		}

		private void OnFinishFlash()
		{
			// The coroutine is started by name, so renaming WaitFlash breaks it with no compile
			// error.
			StartCoroutine("WaitFlash"); 
		}

		private System.Collections.IEnumerator WaitFlash()
		{
			// The bonus icon appears about 0.4 seconds after FlashOn: 0.1 seconds of rise plus
			// this 0.3 second hold, as the 0.2 second fade-out begins.
			yield return new WaitForSeconds(0.3f);

			TweenAlpha.Begin(_goFlash, 0.2f, 0f);
			this.SetBonusActive(true);
		}

		public bool CheckOnState()
		{
			// A pip counts as on while its count graphic is active, which ForceOn and FlashOn set
			// and Off clears.
			return _goCount.activeSelf;
		}

		private void SetBonusActive(bool active)
		{
			// Hiding needs no bonus type, so both icons go off whatever _bonus holds.
			if (!active)
			{
				_goBonusAttack.SetActive(false);
				_goBonusHP.SetActive(false);
				return;
			}

			switch (_bonus)
			{
				case DDBattle.BattleActor.BONUS_TYPE.NORMAL:
					_goBonusAttack.SetActive(false);
					_goBonusHP.SetActive(false);
					break;
				case DDBattle.BattleActor.BONUS_TYPE.ATK_UP:
					_goBonusAttack.SetActive(true);
					_goBonusHP.SetActive(false);
					break;
				case DDBattle.BattleActor.BONUS_TYPE.HP_RECOVER:
					_goBonusAttack.SetActive(false);
					_goBonusHP.SetActive(true);
					break;
			}
		}

		public DDBattle.BattleActor.BONUS_TYPE GetBonusType()
		{
			return _bonus;
		}
	}
}
