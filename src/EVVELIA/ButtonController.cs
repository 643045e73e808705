/*
 * Routes UI button events, each given as a pair: the root object name, then the button name.
 * ButtonClicked passes each click through a tutorial gate, a once-per-frame duplicate filter and a
 * dialog lock, then plays a sound effect. It handles main-menu and status-bar buttons itself by
 * switching screens; any other click goes to the open dialog, or failing that to _screenObject, by
 * SendMessage. Update clears the duplicate list each frame and turns a held Escape key into a
 * single Button_Back click.
 */
using UnityEngine;
using EVVELIA;
using System.Collections.Generic;

namespace EVVELIA
{
	public class ButtonController : MonoBehaviour
	{
		/// <summary>
		/// Receives forwarded messages when no dialog is open. It is set through SetScreenObject.
		/// </summary>
		private GameObject _screenObject;
		/// <summary>
		/// These hold the menu selection and town index saved before the arena-locked dialog, which
		/// OnLockArena restores. -1 means nothing has been saved.
		/// </summary>
		private int _lastmenuselected = -1;
		private int _lasttownindex = -1;
		/// <summary>
		/// Button names already handled this frame. Update empties the list at the start of every
		/// frame.
		/// </summary>
		private List<string> _buttonlist = new List<string>();
		/// <summary>
		/// A latch that makes a held Escape key fire one back click instead of one per frame.
		/// </summary>
		private bool _escapekey = false;
		
		void Start()
		{
		}
		
		public void SetScreenObject(GameObject target)
		{
			_screenObject = target;
		}
		
		/// <summary>
		/// message must have at least two elements: message[0] is the root name and message[1] is
		/// the button name.
		/// </summary>
		public void ButtonClicked(string[] message)
		{
			// チュートリアルでのボタンチェック
			if ( RootController.root.tutorialController != null )
			{
				// The final argument false marks a normal click rather than a long press. The
				// tutorial may block the button.
				bool enabled = RootController.root.tutorialController.CheckButton(message[1], false, message[0]);
				if ( !enabled )
				{
					return;
				}
			}
			
			// 連打対策
			if (_buttonlist.Contains(message[1]))
			{
				return;
			}
			
			// ダイアログロック中は発火しない
			if ( RootController.root.dialogController.CheckLockScreen() )
			{
				return;
			}
			_buttonlist.Add(message[1]);
			
			Debug.Log ("message[0]: " + message [0] + " message[1]:" + message [1]);
			
			// SE再生
			PlaySE(message[0], message[1]);
			
			// Any main-menu button sets _istoppage, even when the transition below is refused.
			if ( message[1].StartsWith("MainMenuButton_") ){
				EVVELIA.dd_DataCommon.root._istoppage = true;
			}
			// 固有のイベント
			switch( message[1] )
			{
			case "MainMenuButton_00": 
				
				// 禁止時の制御
				if ( !RootController.root.mainStatus.GetMainMenuEnabled() ){
					// Each menu case follows the same pattern. If the menu is disabled or the
					// target screen is already showing, nothing happens. Otherwise all screens are
					// popped and the target is set. Every case returns, so the click is not
					// forwarded.
					return;
				}
				
				// ダイアログでシーン遷移を止める
				if ( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.MAP_SCREEN ){
					return;
				}
				
				RootController.root.screenController.PopScreenAll();
				RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
				return;
				
			case "MainMenuButton_01": 
				
				// 禁止時の制御
				if ( !RootController.root.mainStatus.GetMainMenuEnabled() ){
					return;
				}
				
				// ダイアログでシーン遷移を止める
				if ( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.TOWN_TOP_SCREEN && dd_DataCommon.root._selectTownIndex == (int)dd_DataCommon.SelectTownType.ADVENTURE_GUILD){
					return;
				}
				
				dd_DataCommon.root._selectTownIndex = (int)dd_DataCommon.SelectTownType.ADVENTURE_GUILD;
				RootController.root.screenController.PopScreenAll();
				RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				return;
				
			case "MainMenuButton_02": 
				
				// 禁止時の制御
				if ( !RootController.root.mainStatus.GetMainMenuEnabled() ){
					return;
				}
				
				// ダイアログでシーン遷移を止める
				if ( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.QUEST_SELECT_SCREEN ){
					return;
				}
				
				// Clears the saved sortie dungeon type before entering quest selection.
				DataDungeon.root._saveStartData._dungeonType = 0; // 出撃記録を初期化
				RootController.root.screenController.PopScreenAll();
				RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
				return;
				
			case "MainMenuButton_03": 

				// ダイアログでシーン遷移を止める
				if ( LocalStore.isOpenArena == 0 )
				{
					_lastmenuselected = RootController.root.mainStatus.GetLastMainMenuSelected();
					_lasttownindex = dd_DataCommon.root._selectTownIndex;

					dd_DataCommon.root._selectTownIndex = 3;
					RootController.root.dialogController.SetDialog(DIALOG_ID.OPEN_BUIDLING_BY_STORY_DIALOG, OnLockArena);
					return;
				}
				
				// 禁止時の制御
				if ( !RootController.root.mainStatus.GetMainMenuEnabled() ){
					return;
				}
				
				// ダイアログでシーン遷移を止める
				if ( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.ARENA_SCREEN ){
					return;
				}
				
				RootController.root.screenController.PopScreenAll();
				RootController.root.screenController.SetScreen(SCREEN_ID.ARENA_SCREEN);
				return;
				
			case "MainMenuButton_04": 
				
				// 禁止時の制御
				if ( !RootController.root.mainStatus.GetMainMenuEnabled() ){
					return;
				}
				
				// ダイアログでシーン遷移を止める
				if ( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.GACHA_SCREEN ){
					return;
				}
				
				RootController.root.screenController.PopScreenAll();
				RootController.root.screenController.SetScreen(SCREEN_ID.GACHA_SCREEN);
				return;

			case "MainMenuButton_05":

				// 禁止時の制御
				if ( !RootController.root.mainStatus.GetMainMenuEnabled() ){
					return;
				}
				
				// ダイアログでシーン遷移を止める
				if ( RootController.root.screenController.GetCurrentScreen() == SCREEN_ID.TOWN_TOP_SCREEN && dd_DataCommon.root._selectTownIndex == (int)dd_DataCommon.SelectTownType.BEHIND_OF_ADVENTURE_GUILD){
					return;
				}
				
				dd_DataCommon.root._selectTownIndex = (int)dd_DataCommon.SelectTownType.BEHIND_OF_ADVENTURE_GUILD;
				RootController.root.screenController.PopScreenAll();
				RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
				return;
				
			case "Button_MainStatus_Level":

				// Status-bar buttons act only when both the main status and the main menu are
				// visible.
				if ( RootController.root.screenController.CheckViewMainStatus() && RootController.root.screenController.CheckViewMainMenu() ){
					RootController.root.mainStatus.SwitchNextExpView();
				}
				return;
				
			case "Button_MainStatus_Crystal":
				
				if ( RootController.root.screenController.CheckViewMainStatus() && RootController.root.screenController.CheckViewMainMenu() ){
					EVVELIA.dd_DataCommon.root.OpenChargeCrystal();
				}
				return;
				
			default: break; // 処理をしないで先に進む
			}
			
			// ダイアログが立ち上がっていたら、それに流す
			GameObject dialog = RootController.root.dialogController.GetCurrentDialog();
			// An open dialog receives the click exclusively; _screenObject does not get it.
			if ( dialog != null ){
				Debug.Log("dialog:" + dialog.name);
				dialog.SendMessage("ButtonClicked", message[1], SendMessageOptions.DontRequireReceiver);
				return;
			}
			
			// 子供に設定されているイベントに処理を飛ばす
			if ( _screenObject != null ){
				Debug.Log("_screenObject:" + _screenObject.name);
				_screenObject.SendMessage("ButtonClicked", message[1], SendMessageOptions.DontRequireReceiver);
				// Only clicks forwarded to the screen are tracked. A CGoogleAnalytics object must
				// exist in the scene, because its result is used without a null check.
				CGoogleAnalytics _ga = FindObjectOfType<CGoogleAnalytics>();
				_ga.analytics.TrackSession(true);
				_ga.analytics.TrackEvent("Button Clicked at " + RootController.root.screenController.GetCurrentScreen().ToString(), "label", message[1]);
				_ga.analytics.TrackSession(false);
			}
		}
		
		// SE設定
		public void PlaySE(string rootname, string buttonname)
		{
			// 戻る系統
			switch ( buttonname ){
			case "Button_Back":
			case "Button_Cancel":
			case "Button_No":
			case "Button_Close":
			case "Button_Reset":
			case "Button_Retire":
			case "Button_Escape":
				RootController.root.soundController.PlaySE(3);
				return;
			}
			
			// 決定系統
			switch ( buttonname ){
			case "Button_Ok":
			case "Button_Yes":
			case "Button_Accept":
			case "Button_Decide":
			case "Button_Search":
				RootController.root.soundController.PlaySE(1);
				return;
			}
			
			// 判定系統
			switch ( buttonname ){
			case "Button_Sort":
			case "MainMenuButton_00":
			case "MainMenuButton_01":
			case "MainMenuButton_02":
			case "MainMenuButton_03":
			case "MainMenuButton_04":
			case "MainMenuButton_05":
				RootController.root.soundController.PlaySE(2);
				return;
			}
			
			// ボタンSEの上書き
			switch ( buttonname ){
			case "Button_Se": return;
			}

			// クエスト開始ボタン
			switch ( buttonname ){
			case "Button_Start":
			case "Button_CharacterSelect":
				RootController.root.soundController.PlaySE(10); return;
			}

			// タブSE
			if ( buttonname.Contains("Tab_") )
			{
				RootController.root.soundController.PlaySE(4);
				return;
			}
			
			// スクリーン上でしか操作できないイベントがあるときの制御
			switch( rootname )
			{
			case "ScreenEffect": return;
			case "screen_quest_battle(Clone)": return;
			case "quest_result_screen(Clone)": 
			case "Screen_RequestComplete(Clone)": return;
			case "arena_select_rival_screen(Clone)": 
				switch ( buttonname ){
				case "Button_Rule":
				case "Button_Change":
				case "Button_ArenaForm": break;
				default: return;
				}
				break;
			case "arena_battle_screen(Clone)":
				// LWFのイベントの制御
				switch( buttonname )
				{
				case "LWF_Button_Skip": return;
				}
				break;
			case "book_screen(Clone)": return;
			case "character_delete_select_screen(Clone)": return;
			case "character_detail_screen(Clone)": 
				switch(buttonname){
				case "Button_FavoriteOn":
				case "Button_FavoriteOff": return;
				default: break;
				}
				break;
			case "character_equip_change_screen(Clone)": 
				switch ( buttonname ){
				case "Button_Recommend":	break;
				default: return;
				}
				break;
			case "character_mix_material_screen(Clone)": return;
			case "character_formation_change_screen(Clone)": return;
			case "character_formation_screen(Clone)": 
				switch ( buttonname ){
				case "Button_Recommend":
				case "Button_Form":	break;
				default: return;
				}
				break;
			case "quest_knapsack_item_set_screen(Clone)": 
				switch ( buttonname ){
				case "Button_FillUp":	break;
				default: return;
				}
				break;
			case "quest_party_select_screen(Clone)": 
			case "quest_select_screen(Clone)": 
				switch(buttonname){
				case "Button_Start":
				case "Button_Left":
				case "Button_Right":
					return;
				default: break;
				}
				break;
			case "weapon_sell_screen(Clone)": return;
			case "LoginBonus_Screen(Clone)": return;
			case "gacha_breaker_effect_screen(Clone)":
				switch(buttonname){
				case "Button_Skip": return;
				default: break;
				}
				break;
			default: break;
			}
			
			// スクリーン上でしか操作できないイベントがあるときの制御
			if ( rootname.Contains("CHARACTER_DELETE_CONFIRM_DIALOG") ){
				return;
			}
			
			// おしたたときに効果音を出さないダイアログ
			if ( rootname.Contains("CHARACTER_FORMATION_RECOMMEND_DIALOG") ){
				return;
			}
			
			// ガチャボタンは でかい SE
			if ( buttonname.Contains("Button_Gacha") && rootname != "map_screen(Clone)" ){
				RootController.root.soundController.PlaySE(1);
				return;
			}
			
			RootController.root.soundController.PlaySE(2);
		}
		
		/// <summary>
		/// The true argument tells the tutorial check this is a long press. Unlike clicks, there is
		/// no duplicate filter or dialog-lock check. Sound 2 plays on both forwarding paths.
		/// </summary>
		public void ButtonLongPressed(string[] message)
		{
			// チュートリアルでのボタンチェック
			if ( RootController.root.tutorialController != null )
			{
				bool enabled = RootController.root.tutorialController.CheckButton(message[1], true, message[0]);
				if ( enabled == false )
				{
					return;
				}
			}
			
			// ダイアログが立ち上がっていたら、それに流す
			GameObject dialog = RootController.root.dialogController.GetCurrentDialog();
			if ( dialog != null ){
				RootController.root.soundController.PlaySE(2);
				dialog.SendMessage("ButtonLongPressed", message[1], SendMessageOptions.DontRequireReceiver);
				return;
			}
			
			// 子供に設定されているイベントに処理を飛ばす
			RootController.root.soundController.PlaySE(2);
			if ( _screenObject != null ){
				_screenObject.SendMessage("ButtonLongPressed", message[1], SendMessageOptions.DontRequireReceiver);
			}
		}
		
		/// <summary>
		/// Move and press events go only to _screenObject, never to a dialog.
		/// </summary>
		public void ButtonMove(Vector2 delta)
		{
			if ( _screenObject != null ){
				_screenObject.SendMessage("ButtonMove", delta, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		public void ButtonPress(bool inDown)
		{
			if ( _screenObject != null ){
				_screenObject.SendMessage("ButtonPress", inDown, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		void Update()
		{
			// Clearing here limits the repeat-click guard to a single frame.
			_buttonlist.Clear();

            // Android の 戻るボタンで 戻るボタンを押す
            if (Input.GetKey(KeyCode.Escape))
            {
				if( RootController.root.screenController == null ){
					return;
				}
				if ( RootController.root.screenController.CheckLockScreen() ){
					return;
				}
				if ( RootController.root.screenController.CheckLockScreen2() ){
					return;
				}
				if ( RootController.root.dialogController == null ){
					return;
				}
				if ( RootController.root.dialogController.CheckLockScreen() ){
					return;
				}
				if ( RootController.root.networkController == null ){
					return;
				}
				if ( RootController.root.networkController.CheckNetworking() ){
					return;
				}
				if ( _escapekey ){
					return;
				}
				_escapekey = true;
				
				// The synthetic click runs through all of ButtonClicked, so it plays sound 3 and
				// reaches the dialog or screen like a real back button.
				string[] message = new string[]{"ButtonController", "Button_Back"};
				ButtonClicked(message);
            }
			else{
				_escapekey = false;
			}
        }

		/// <summary>
		/// The dialog callback puts back the values saved when the closed arena was selected.
		/// </summary>
		void OnLockArena(GameObject go, string param)
		{
			if ( _lastmenuselected != -1 ){
				RootController.root.mainStatus.SetMainMenuSelected( _lastmenuselected );
			}
			if ( _lasttownindex != -1 ){
				dd_DataCommon.root._selectTownIndex = _lasttownindex;
			}
		}
	}
}
