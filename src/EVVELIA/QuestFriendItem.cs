/*
 * Fills one helper entry in a quest list. SetHelperParam writes the name, points, stats and skill
 * texts, and creates a character under _gofaceposition. The background and icon depend on the
 * helper's state. SetFaceButton renames that character object, so it does nothing until
 * SetHelperParam has run. UpdateViewType shows one of three panels: stats, L skill or A skill.
 */
using UnityEngine;
using EVVELIA;



namespace EVVELIA
{
	public class QuestFriendItem : MonoBehaviour
	{
		public GameObject _prefabcharacter;
		public UIButton _button;
		public GameObject _gofaceposition;
		public UILabel _labelname;
		public UISprite _spbg;
		public UISprite _spfriend;
		public dd_Number _numpoint;
		public GameObject _goviewparam;
		public dd_Number _numhp;
		public dd_Number _numspd;
		public dd_Number _numatk;
		public dd_Number _numdef;
		public dd_Number _numlevel;
		public GameObject _goviewskillA;
		public UILabel _labelskillAname;
		public UILabel _labelskillAmessage;
		public GameObject _goviewskillL;
		public UILabel _labelskillLname;
		public UILabel _labelskillLmessage;

		// ---------------------------------------
		private GameObject _gocharacter;
		/// <summary>
		/// Holds the component of the character created by SetHelperParam. Each call to
		/// SetHelperParam creates a new child and replaces both references.
		/// </summary>
		private dd_Character _ddcharacter;
		/// <summary>
		/// This is only stored. UpdateViewType acts on its argument right away.
		/// </summary>
		private int _viewtype;
		//--------------------------------------------------------------------------------
		// ヘルパーのデータを設定
		public void SetHelperParam(quest_helper_t helper){

			_labelname.text = helper.name;
			// The static chara record is looked up by the helper's chara_id. It is kept in a local
			// because the L and A skill ids below are read from it.
			staticdata.chara sdchara = dd_DataPool.root.GetSDCharaData(helper.chara.chara_id);
			_gocharacter = NGUITools.AddChild(_gofaceposition,_prefabcharacter);
			_ddcharacter = _gocharacter.GetComponent<dd_Character>();
			_ddcharacter.Initialize();
			_ddcharacter.SetCharaData(helper.chara,sdchara);
			// Each number widget gets depth 15 right after its text is set. All six widgets in
			// this method follow that order.
			_numpoint.UpdateNumber(helper.point.ToString(),dd_Number.NumberColor.BLUE);
			_numpoint.UpdateDepth(15);

			// State 0 marks a guest and gets the orange button and the guest icon. Any other
			// value, including unexpected ones, falls to the blue friend styling.
			switch(helper.state){

			case 0:

				_button.normalSprite = "button_dungeon_orange";
				_spbg.spriteName = "button_dungeon_orange";
				_spfriend.spriteName = "icon_guest";
				_ddcharacter.SetActiveGuest(true);
				break;

			default:

				_button.normalSprite = "button_dungeon_blue";
				_spbg.spriteName = "button_dungeon_blue";
				_spfriend.spriteName = "icon_friend";
				_ddcharacter.SetActiveFriend(true);
				break;
			}

			_numhp.UpdateNumber(helper.chara.hp.ToString(),dd_Number.NumberColor.BASECOLOR);
			_numhp.UpdateDepth(15);
			_numspd.UpdateNumber(helper.chara.spd.ToString(),dd_Number.NumberColor.BASECOLOR);
			_numspd.UpdateDepth(15);
			_numatk.UpdateNumber(helper.chara.atk.ToString(),dd_Number.NumberColor.BASECOLOR);
			_numatk.UpdateDepth(15);
			_numdef.UpdateNumber(helper.chara.def.ToString(),dd_Number.NumberColor.BASECOLOR);
			_numdef.UpdateDepth(15);
			_numlevel.UpdateNumber(helper.level.ToString(),dd_Number.NumberColor.BASECOLOR);
			_numlevel.UpdateDepth(15);

			// The labels are cleared before the lookup. When no skillfix record is found, they
			// stay empty instead of keeping text from an earlier helper.
			_labelskillLname.text = string.Empty;
			_labelskillLmessage.text = string.Empty;

			staticdata.skillfix sdskill;

			sdskill = dd_DataPool.root.GetSDSkillFixData(sdchara.l_skill);
			if(sdskill != null){
				_labelskillLname.text = sdskill.skillname;
				_labelskillLmessage.text = sdskill.text;
			}

			_labelskillAname.text = string.Empty;
			_labelskillAmessage.text = string.Empty;

			// This does the same for the A skill, reusing the sdskill local after the L skill
			// lookup.
			sdskill = dd_DataPool.root.GetSDSkillFixData(sdchara.a_skill);
			if(sdskill != null){
				_labelskillAname.text = sdskill.skillname;
				_labelskillAmessage.text = sdskill.text;
			}
		}
		//--------------------------------------------------------------------------------
		// 顔ボタンのボタン名を設定
		public void SetFaceButton(string buttonname){
			// _gocharacter is null until SetHelperParam has created the character.
			if(_gocharacter != null){
				_gocharacter.name = buttonname;
			}
		}
		//--------------------------------------------------------------------------------
		// 表示タイプを更新
		public void UpdateViewType(int viewtype){

			_viewtype = viewtype;

			// Any value other than 0, 1 or 2 matches no case and leaves all three panels as they
			// were.
			switch(_viewtype){

			case 0:

				_goviewparam.SetActive(true);
				_goviewskillL.SetActive(false);
				_goviewskillA.SetActive(false);
				break;

			case 1:

				_goviewparam.SetActive(false);
				_goviewskillL.SetActive(true);
				_goviewskillA.SetActive(false);
				break;

			case 2:

				_goviewparam.SetActive(false);
				_goviewskillL.SetActive(false);
				_goviewskillA.SetActive(true);
				break;
			}
		}


	}
}
