/*
 * Runs a box gacha screen that places one SetSummonPlate in the scroll view. Buttons either call
 * the network controller or go on to that plate. A draw is refused locally when the character
 * count has reached the player's maximum, and a successful draw switches to the draw effect
 * screen. A reset goes through a confirm dialog, a reset request, a refresh of the selected group,
 * and a result dialog that reloads this screen.
 */
using UnityEngine;
using System;

namespace EVVELIA {
	public class GachaBoxScreen : ScreenBase {
		
		public GameObject _prefabSetSummon;
		public GameObject _parentSetSummon;
		private GameObject _goSetSummon;
		
		private SetSummonPlate _plateSetSummon;
		
		/// <summary>
		/// Marks the gacha main menu entry, builds and initializes the plate, and scrolls it to the
		/// top before base creation.
		/// </summary>
		public override void CreateScreen ()
		{
			RootController.root.mainStatus.SetMainMenuSelected((int)(UIMainMenuItem.eType.GACHA));
			
			_goSetSummon = NGUITools.AddChild(_parentSetSummon, _prefabSetSummon);
			NGUITools.SetLayer(_goSetSummon, _parentSetSummon.layer);
			_plateSetSummon = _goSetSummon.GetComponent<SetSummonPlate>();
			_plateSetSummon.Initialize();
			
			UIScrollView scrollview = _parentSetSummon.GetComponent<UIScrollView> ();
			scrollview.SetDragAmount (0, 0, true);
			scrollview.ResetPosition ();
			
			base.CreateScreen ();
		}
		
		public override void OnOpenScreen ()
		{			
			// At tutorial phase 1700 or 1800, opening this screen advances the tutorial.
			if(RootController.root.tutorialController.GetPhase() == 1700
			   || RootController.root.tutorialController.GetPhase() == 1800) {
				RootController.root.tutorialController.NextTutorial(string.Empty);
			}
			
			base.OnOpenScreen ();
		}

		public void ButtonClicked (string btnname) {
			Debug.Log (btnname);
			switch (btnname) {
			case "Button_Back":
				RootController.root.screenController.SetScreen (SCREEN_ID.GACHA_SCREEN);
				break;
			case "Button_LineUp":
				RootController.root.networkController.GetGachaLineUp(
					_plateSetSummon.GetGachaListByIndex(0).group, OnGetGachaLineUp);
				
				break;
			case "Button_Detail":
				break;
			case "Button_Reset":
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnResetConfirm, (CDIALOG_ID.GACHA_RESET_CONFIRM));
				break;
			case "Button_Gacha1":
				
				// In phase 1800 the single draw is sent with ID -1 and skips the capacity check.
				if(RootController.root.tutorialController.GetPhase() == 1800) {
					RootController.root.networkController.ExecGacha(-1, 1, OnExecGacha);
				} else {
					
					// When the character count is at or above chara_num_max, the over-limit dialog
					// shows and no request is sent.
					if(DATAPOOL.root.pc.chara_num_max <= DATAPOOL.root.chara.Count) {
						RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.BREAKER_OVER);
						return;
					}
					
					RootController.root.networkController.ExecGacha (_plateSetSummon.GetGachaOne().ID, 1, OnExecGacha);
				}
				break;
			case "Button_Gacha10":
				if(DATAPOOL.root.pc.chara_num_max <= DATAPOOL.root.chara.Count) {
					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.BREAKER_OVER);
					return;
				}
				
				// The ten-draw also passes 1 as the second argument and differs only by the ID
				// from GetGachaTen.
				RootController.root.networkController.ExecGacha (_plateSetSummon.GetGachaTen().ID, 1, OnExecGacha);
				break;
			default:
				_plateSetSummon.ButtonClicked(btnname);
				break;
			}
		}
		
		private void OnExecGacha(string result) {
			if(result != "rc_normal") {
				Debug.Log("OnExecGacha error = " + result);
				return;
			}
			
			RootController.root.screenController.SetScreen (SCREEN_ID.GACHA_BREAKER_EFFECT_SCREEN);
		}
		
		private void OnGetGachaLineUp(string result) {
			if(result != "rc_normal") {
				Debug.Log("OnGetGachaLineUp error = " + result);
				return;
			}
			RootController.root.screenController.PushScreen (SCREEN_ID.GACHA_LINE_UP_SCREEN);
		}

		private void OnResetConfirm(GameObject go, string param) {
			RootController.root.dialogController.ReleaseDialog (go);
			
			switch (param) {
			case "Button_Yes":
				// The reset is sent with the ten-draw entry's ID.
				RootController.root.networkController.ResetBoxGacha(
					_plateSetSummon.GetGachaTen().ID, OnResetBoxGacha);
				break;
			case "Button_No":
				break;
			}
		}

		private void OnResetBoxGacha(string result) {
			if(result != "rc_normal") {
				Debug.Log("OnGetGachaLineUp error = " + result);
				return;
			}
			
			gacha_group_t[] gachaGroup = DATAPOOL.root.gacha_info.groups;
			int selectIndex = -1;
			// Matches refreshed groups by the group of their first entry against the current
			// selection's first entry. If none match, the screen goes back to GACHA_SCREEN.
			for(int i = 0; i < gachaGroup.Length; i++) {
				if(gachaGroup[i].list[0].group == dd_DataCommon.root._selectGachaList[0].group) {
					selectIndex = i;
					break;
				}
			}
			
			if(selectIndex == -1) {
				RootController.root.screenController.SetScreen (SCREEN_ID.GACHA_SCREEN);
				return;
			}

			// Stores the refreshed list and box so the reloaded screen reads the post-reset state.
			dd_DataCommon.root._selectGachaList = gachaGroup[selectIndex].list;
			dd_DataCommon.root._selectGachaBox = gachaGroup[selectIndex].box;
			
			RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnResetCheck, (CDIALOG_ID.GACHA_RESET_CHECK));
		}

		private void OnResetCheck(GameObject go, string param) {
			RootController.root.dialogController.ReleaseDialog (go);
			
			switch (param) {
			// Closing the result dialog reloads this screen with the refreshed selection.
			case "Button_Close":
				RootController.root.screenController.SetScreen (SCREEN_ID.GACHA_BOX_SCREEN);
				break;
			}
		}

	}
}
