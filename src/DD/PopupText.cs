/*
 * Shows a battle popup with a character's name, active-skill name, description and remaining use
 * count, plus a copy of the slot's icon. ShowPopup fills the labels and reveals the popup,
 * StartCanSkillEffect plays an effect on the copied icon, and ClosePopup destroys the copy and
 * hides the popup.
 */
using UnityEngine;
using DDBattle;

namespace DD
{
	public class PopupText : MonoBehaviour
	{
		public UILabel _labelCharaName;
		public UILabel _labelSkillName;
		public UILabel _labelSkillDetail;

		public dd_Number _numSkillCount;


		public UITexture _textureChara;
		public GameObject _iconparent;
		private GameObject _cloneicon;

		void Awake ()
		{
			this.transform.active = false;
		}

		public void ShowPopup (PlayerSlotChar slotChara)
		{	
			var skillinfo = slotChara.GetBCP().activeSkillInfo();
			var sdSkillFix = skillinfo.skillfix;
			_labelSkillName.text = sdSkillFix.skillname;
			_labelSkillDetail.text = sdSkillFix.text;
			// A count of zero or below is drawn in red; any positive count is drawn in orange.
			if(skillinfo.usableSkillCount <= 0) {
				_numSkillCount.UpdateNumber(skillinfo.usableSkillCount.ToString(), dd_Number.NumberColor.CHARGE_RED);
			} else {
				_numSkillCount.UpdateNumber(skillinfo.usableSkillCount.ToString(), dd_Number.NumberColor.TRESURE_ORANGE);
			}
			_numSkillCount.UpdateDepth (300);

			//キャラ名表示
			_labelCharaName.text = slotChara._sdChara.name[0];

			// The icon copy is created only when none exists, so it persists across calls until
			// ClosePopup destroys it.
			if(_cloneicon == null) {
				_cloneicon = NGUITools.AddChild (_iconparent, slotChara.slotZeroOrigin);
				NGUITools.SetLayer (_cloneicon, _iconparent.layer);
			}

			this.transform.active = true;

		}

		public void StartCanSkillEffect(AnimationEffectManager animEffectManager)
		{
			// Needs the icon copy made by ShowPopup, so call this between ShowPopup and
			// ClosePopup.
			var temp = animEffectManager.SetAnimationEffect("e_state_024",_cloneicon.gameObject.transform,true);
			temp._color = new Color (1f,1f,1f);
			temp._size = 5f;
			temp._autoDestroy = true;
			temp._depth = 50;
		}
		public void ClosePopup ()
		{
			if(_cloneicon != null) {
				GameObject.Destroy (_cloneicon);
				_cloneicon = null;
			}
			this.transform.active = false;
		}

		public bool CheckPopupActive ()
		{
			return this.transform.active;
		}
	}
}
