/*
 * Drives the game's always-visible status header. Initialize looks up its NGUI child widgets once,
 * and MainStatusUpdate then fills them from DATAPOOL.root.pc: name, AP, level and experience, and
 * three currencies. Update keeps a client clock (server current_time plus seconds since
 * ResetTimer) that drives AP regeneration, the AP countdown and a scrolling ticker, but only once
 * MainStatusUpdate has run. UpdateExp starts a callback chain of gauge fills, a level-up effect
 * and dialogs that ends by sending "UpdateExpFinish" to the supplied listener. Static sort helpers
 * order character and weapon icon arrays and set each icon's displayed stat, while the sort button
 * sprite is switched from indices kept in LocalStore.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// The prefab needs the child hierarchy under Camera/Anchor that Initialize and the tween
	/// methods look up by path, and the inspector must fill _buttons, _goNextExp, both next-exp
	/// labels, _lockArena and the three position objects.
	/// </summary>
	public class MainStatus : MonoBehaviour
	{
		/// <summary>
		/// Initialize appends "1", "1_2" or "3" to reach sibling panels, for example
		/// ".../Panel_Main1/Label_Name".
		/// </summary>
		const string _MAIN_STATUS_PANEL_PASS = "Camera/Anchor/MainStatus/Panel_Main";
		/// <summary>
		/// Parent of the ticker labels Label_0 to Label_3; StartTicker tweens this object, while
		/// UpdateTickerPos moves the labels inside it.
		/// </summary>
		const string _LABEL_PASS = "Camera/Anchor/MainStatus/Panel_Bg/Sprite_Ticker/Label";

		/// <summary>
		/// Both the size of _goTicker and the number of Label_N children that must exist under the
		/// ticker parent.
		/// </summary>
		const int _TICKER_MAX = 4;

		/// <summary>
		/// Local x that the ticker parent is tweened to in StartTicker and OnMoveFineshed.
		/// </summary>
		const float _LABEL_END_POS = -566f;

		/// <summary>
		/// Indexed by the int passed to SetMainMenuSelected, SetMainMenuDisabled and
		/// UpdateTutorialMainMenu; index 3 is disabled in Initialize when
		/// dd_DataCommon._GDC_NOT_USE_FLAG is set.
		/// </summary>
		public UIButton[]        _buttons;                              // ボタンテーブル
		/// <summary>
		/// Panel slid between two x positions by SwitchNextExpView.
		/// </summary>
		public GameObject        _goNextExp;
		public UILabel           _labelNextExpText;
		public UILabel           _labelNextExp;
		public GameObject        _lockArena;
		/// <summary>
		/// Records which of the two positions SwitchNextExpView chose last; false at start.
		/// </summary>
		private bool             _flagNextExpView;

		private bool             _isEffect;
		
		private UILabel          _labelName;            // プレイヤー名
		private dd_Number        _numApMax;             // プレイヤーのAPMax
		private dd_Number        _numApNum;             // プレイヤーのAP値
		private dd_Number        _numApTime;            // AP回復時間表示
		private GameObject       _goBarAp;                // 回復ゲージ
		private GameObject       _goBarNextLevel;      // 次レベルまでゲージ
		private dd_Number        _numLevel;             // プレイヤーLV

		private UISprite         _spriteTitle;          // MainStatus.rootない見出し
	
		private UIButton         _buttonSort;           // ソートボタン
		private UISprite         _spriteSort;           // ソートのテキスト
		private UISprite         _spriteSortBg;         // ソートのBG

		/// <summary>
		/// Filled in Initialize; InitTicker and UpdateTickerPos assume every one of the _TICKER_MAX
		/// slots is set.
		/// </summary>
		private GameObject[]     _goTicker;
		private GameObject       _goTickerParent;
		
		/// <summary>
		/// When false, UpdateMoney leaves the coin number untouched, so it keeps whatever SetCoin
		/// or an earlier update wrote.
		/// </summary>
		public bool isUpdateCoin = true;
		/// <summary>
		/// When false, UpdateMoney leaves the orb number untouched, so it keeps what SetOrb or an
		/// earlier update wrote.
		/// </summary>
		public bool isUpdateOrb = true;
		
		private dd_Number         _numMoney1;            // MainStatus用所持金
		private dd_Number         _numMoney2;            // オーブ用所持金
		private dd_Number         _numMoney3;            // MainStatus用所持金

		/// <summary>
		/// RARITY to SKILL (0 to 9) index SP_SORT one to one; VIEW_PARAMS has no entry there and
		/// makes UpdateSort show the formation view sprite instead.
		/// </summary>
		public enum SORT
		{
			RARITY,
			HP,
			ATK,
			DEF,
			SPD,
			TYPE,
			ATR,
			GET,
			LV,
			SKILL,
			VIEW_PARAMS,
		};

		/// <summary>
		/// フォーメーション表示項目
		/// </summary>
		public enum VIEW_FORMATION_PARAM
		{
			/// <summary>
			/// The order matches SP_VIEWPARAMS, which is indexed by the stored ViewFormationParam.
			/// </summary>
			LV = 0,
			HP,
			ATK,
			DEF,
			SPD,
			SKILL,
		};

		/// <summary>
		/// フレンド表示項目
		/// </summary>
		public enum VIEW_FRIEND_PARAM
		{
			/// <summary>
			/// The order matches SP_VIEWFRIENDPARAMS, which is indexed by the stored
			/// ViewFriendParam.
			/// </summary>
			PARAM = 0,
			SKILL_L,
			SKILL_A,
		};
		
		/* new sort */
		private string[] SP_SORT = {"button_moji_02_rarity", 
			"button_moji_02_hp", 
			"button_moji_02_atk", 
			"button_moji_02_def", 
			"button_moji_02_spd", 
			"button_moji_02_type", 
			"button_moji_02_attribute", 
			"button_moji_02_obtain", 
			"button_moji_02_lv", 
			"button_moji_02_skill"};

		/// <summary>
		/// Six sprites cycled by NextViewFormationParam and indexed by
		/// LocalStore.ViewFormationParam, in VIEW_FORMATION_PARAM order.
		/// </summary>
		private string[] SP_VIEWPARAMS = {"button_moji_display_lv", 
			"button_moji_display_hp", 
			"button_moji_display_atk", 
			"button_moji_display_sef", 
			"button_moji_display_spd", 
			"button_moji_display_skill"};

		/// <summary>
		/// Three sprites cycled by NextViewFriendParam and indexed by LocalStore.ViewFriendParam.
		/// </summary>
		private string[] SP_VIEWFRIENDPARAMS = {"button_moji_02_parameter", 
			"button_moji_02_skill_leader", 
			"button_moji_display_skill"};
		/// <summary>
		/// A negative value means the clock has not started yet, so the first Update calls
		/// ResetTimer.
		/// </summary>
		private float               _inittimer              = -1f;          // 初期化タイマー
		private float               _timer;                                 // 処理が始まってからの時間
		/// <summary>
		/// Estimated server time in seconds: DATAPOOL.root.current_time plus whole seconds since
		/// the timer was reset, recomputed every frame in Update.
		/// </summary>
		private int                 clientTime;

		/// <summary>
		/// Set by MainStatusUpdate and cleared by Initialize; it gates the per-frame AP countdown
		/// and ticker movement until player data has been shown once.
		/// </summary>
		private bool                _updateFlag             = false;        // 起動後か否か

		/// <summary>
		/// afterLevel minus beforeLevel from the latest UpdateExp, also copied to
		/// dd_DataCommon.root.levelupNum.
		/// </summary>
		private int                   _updateLevelNum;
		
		/// <summary>
		/// Called with "UpdateExpFinish" from either OnLevelUpEnd or CreateLevelUpDialog, whichever
		/// ends the chain.
		/// </summary>
		private System.Action<string> _expUpdateListener;  // 経験値更新時のリスナー
		/// <summary>
		/// Stays -1 until SetMainMenuSelected is called; GetLastMainMenuSelected returns it.
		/// </summary>
		private int     _lastmenuselected = -1;
		
		/// <summary>
		/// Gauge fill for the final, partial level of the exp animation, computed in UpdateExp.
		/// </summary>
		private float   _afterExpRatio;
		private int     afterLevel;
		private int     beforeLevel;
		/// <summary>
		/// Level shown during the exp animation; it starts at beforeLevel and OnLevelUpNext raises
		/// it until it reaches afterLevel.
		/// </summary>
		private int     levelcurrent;

		/// <summary>
		/// Started by UpdateExp and stopped and cleared in OnLevelUpEnd.
		/// </summary>
		private AudioSource _expupse;

		/// <summary>
		/// Last AP value seen by GetApNow; it starts at 0, so the first call with positive AP
		/// triggers a redraw.
		/// </summary>
		private int                   _lastAP;
		
		private StoreManager          _storeManager;

		/// <summary>
		/// Current index into SP_VIEWPARAMS, mirrored to LocalStore.ViewFormationParam.
		/// </summary>
		private int          _viewformationparam;
		private int          _viewfriendparam;

		/// <summary>
		/// Texts from SetTickerText, handed out in a loop by GetNextTickerText.
		/// </summary>
		private List<string>        _labelList              = new List<string>();
		
		/// <summary>
		/// The three Get*WorldPosition methods return the world positions of these objects.
		/// </summary>
		public         GameObject   _gopositionexp;
		public         GameObject   _gopositiongold;
		public         GameObject   _gopositionfp;

		/// <summary>
		/// Next index into _labelList for GetNextTickerText.
		/// </summary>
		private int       _labelNum;
		/// <summary>
		/// Set only by OnWaitFineshed after StartTicker's two tweens, and cleared by InitTicker;
		/// UpdateTickerPos does nothing while it is false.
		/// </summary>
		private bool  _tickerStartFlag;

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Initialize(System.Action<string> listener)
		{
			this.gameObject.SetActive(true);
			
			// Every lookup uses a fixed path, so the prefab hierarchy must match these strings; a
			// child not found gives null from Find and the chained GetComponent then throws.
			_labelName               = transform.Find(_MAIN_STATUS_PANEL_PASS + "1/Label_Name").GetComponent<UILabel>();

			_numApMax                = transform.Find(_MAIN_STATUS_PANEL_PASS + "1/Numbers_ApMax").GetComponent<dd_Number>();

			_numApNum                = transform.Find(_MAIN_STATUS_PANEL_PASS + "1/Numbers_ApNow").GetComponent<dd_Number>();

			_numApTime               = transform.Find(_MAIN_STATUS_PANEL_PASS + "1_2/Numbers_ApTime").GetComponent<dd_Number>();

			_goBarAp                 = transform.Find(_MAIN_STATUS_PANEL_PASS + "1/Bar_AP").gameObject;

			_goBarNextLevel          = transform.Find(_MAIN_STATUS_PANEL_PASS + "1/Bar_NextLevel").gameObject;
			
			_numLevel                = transform.Find(_MAIN_STATUS_PANEL_PASS + "3/Numbers_Level").GetComponent<dd_Number>();

			_spriteTitle             = transform.Find("Camera/Anchor/Panel_Place/Title/Sprite_Title").GetComponent<UISprite>();
		
			_buttonSort              = transform.Find("Camera/Anchor/Panel_Sort/Button_Sort").GetComponent<UIButton>();
			
			_spriteSort              = transform.Find("Camera/Anchor/Panel_Sort/Button_Sort/Sprite_Type").GetComponent<UISprite>();
			
			_spriteSortBg            = transform.Find("Camera/Anchor/Panel_Sort/Button_Sort/Background").GetComponent<UISprite>();

			_numMoney1               = transform.Find(_MAIN_STATUS_PANEL_PASS + "1/Numbers_Money1").GetComponent<dd_Number>();
			
			_numMoney2               = transform.Find("Camera/Anchor/Panel_Orb/Numbers_Orb").GetComponent<dd_Number>();

			_numMoney3               = transform.Find(_MAIN_STATUS_PANEL_PASS + "1/Numbers_Money3").GetComponent<dd_Number>();

			_goTickerParent          = transform.Find(_LABEL_PASS).gameObject;

			// The labels must be named Label_0 to Label_3 under the ticker parent.
			_goTicker                = new GameObject[_TICKER_MAX];
			for(int idx = 0; idx < _TICKER_MAX; idx++){
				_goTicker[idx]       = transform.Find(_LABEL_PASS + "/Label_" + idx).gameObject;
			}

			// ダミーデータで設定
			_numApMax.UpdateNumber("/999", dd_Number.NumberColor.ORANGE, false);
			// These placeholders stay visible until MainStatusUpdate writes real values.
			_numApNum.UpdateNumber("999", dd_Number.NumberColor.YELLOW, false);
			_numApTime.UpdateNumber("99:99", dd_Number.NumberColor.WHITE, false);
			_numLevel.UpdateNumber("999", dd_Number.NumberColor.WHITE, false);
		
			// Stops Update from running the AP countdown and ticker until MainStatusUpdate has run
			// again.
			_updateFlag = false;
			
			_labelNextExpText.text = "Exp to Next Level:";
			
			// GDC対応で機能制限
			if (dd_DataCommon._GDC_NOT_USE_FLAG) {
				// Only button index 3 is affected, so _buttons needs at least four entries here.
				_buttons[3].isEnabled = false;
			}
		}

		/// <summary>
		/// MainStatus.rootの初期値設定
		/// </summary>
		public void SetMainMenuSelected(int idx)
		{
			// The UIToggle check makes this button show as selected, and the index is kept for
			// GetLastMainMenuSelected.
			_lastmenuselected = idx;
			_buttons[idx].GetComponent<UIToggle>().isChecked = true;
		}

		/// <summary>
		/// MainStatus.rootの初期値取得
		/// </summary>
		public int GetLastMainMenuSelected()
		{
			return _lastmenuselected;
		}

		/// <summary>
		/// MainStatus.root取得
		/// </summary>
		public bool GetMainMenuEnabled()
		{
			return this.gameObject.activeSelf;
		}

		/// <summary>
		/// MainStatus.root選択不可
		/// </summary>
		public void SetMainMenuDisabled(int idx)
		{
			// Only the visual state changes; ReleaseMainMenuDisabled returns every button to
			// Normal.
			_buttons[idx].SetState(UIButtonColor.State.Disabled, true);
		}

		/// <summary>
		/// MainStatus.root選択不可解除
		/// </summary>
		public void ReleaseMainMenuDisabled()
		{
			foreach (UIButton but in _buttons)
			{
				but.SetState(UIButtonColor.State.Normal, true);
			}
		}

		/// <summary>
		/// チュートリアル用MainStatus.rootの有効化を行う
		/// 引数で渡されたものだけ有効化し、それ以外は無効化する
		/// </summary>
		/// <param name="index">有効化するボタン（-1で全て有効）</param>
		public void UpdateTutorialMainMenu(int index)
		{
			// With five buttons, index 2 enables only button 2 and disables 0, 1, 3 and 4, while
			// index -1 enables all five.
			for (int i = 0 ; i < _buttons.Length ; i++)
			{
				if (index != i && index != -1)
				{
					_buttons[i].isEnabled = false;
				}
				else
				{
					_buttons[i].isEnabled = true;
				}
			}
		}

		void Update()
		{

			// タイマー処理
			if(_inittimer < 0f){
				// Runs on the first frame, or any time _inittimer is below zero.
				ResetTimer();
			}
			
			// realtimeSinceStartup is not scaled by Time.timeScale, so slowed or paused game time
			// does not slow the clock.
			_timer = Time.realtimeSinceStartup - _inittimer;

			// Example: current_time 1000 with 12.7 seconds elapsed gives clientTime 1012; the int
			// cast drops the fraction.
			clientTime = DATAPOOL.root.current_time + (int)_timer;

			// 起動後処理
			if(_updateFlag){
				
				// Both calls run every frame once _updateFlag is true.
				UpdateAPTime();

				UpdateTickerPos();
			}
		}
		
		/// <summary>
		/// MainStatusの更新を行う
		/// </summary>
		public void MainStatusUpdate()
		{
			// APMax設定
			UpdateAPMax(DATAPOOL.root.pc.ap_max);

			// レベル設定
			UpdateLevel(DATAPOOL.root.pc.exp);

			// AP値設定
			UpdateAPNum(GetApNow());

			// プレイヤー名
			UpdateName(DATAPOOL.root.pc.name);

			// AP回復ゲージ初期化
			UpdateAPBar();
			
			UpdateMoney();
			
			// Enables the per-frame work in Update. GetApNow, called above, can call back into
			// this method when AP has changed, but it updates _lastAP first, so that nested pass
			// does not recurse again.
			_updateFlag = true;
		}
		
		/// <summary>
		/// 所持金の更新を行う
		/// </summary>
		public void UpdateMoney()
		{
			// Currency 3 is always redrawn, while coin and orb are redrawn only when their flags
			// allow.
			int num1 = DATAPOOL.root.pc.coin;
			int num2 = DATAPOOL.root.pc.shop_point;
			int num3 = DATAPOOL.root.pc.real_money_point;
            _numMoney3.UpdateNumber(num3.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);

            if (isUpdateCoin) {
			    _numMoney1.UpdateNumber(num1.ToString(), dd_Number.NumberColor.WHITE, false);
            }

			if(isUpdateOrb) {
				_numMoney2.UpdateNumber(num2.ToString(), dd_Number.NumberColor.BLUE, false);
			}
		}
		
		/// <summary>
		/// コインをセットする
		/// </summary>
		/// <param name="coin">Coin.</param>
		public void SetCoin(int coin)
		{
			// Writes the display only; pc.coin is not changed, so the next UpdateMoney with
			// isUpdateCoin true shows the stored value again.
			_numMoney1.UpdateNumber(coin.ToString(), dd_Number.NumberColor.WHITE, false);
		}

		/// <summary>
		/// オーブをセットする（何が仕組み途中）
		/// </summary>
		/// <param name="orb">Orb.</param>
		public void SetOrb(int orb)
		{
			// A display-only write to the orb number, drawn in WHITE rather than the BLUE used by
			// UpdateMoney.
			_numMoney2.UpdateNumber(orb.ToString(), dd_Number.NumberColor.WHITE, false);
		}

		/// <summary>
		/// FPをセットする（何が仕組み途中）
		/// </summary>
		/// <param name="fp">Fp.</param>
		public void SetFp(int fp)
		{
			_numMoney2.UpdateNumber(fp.ToString(), dd_Number.NumberColor.WHITE, false);
		}
		
		/// <summary>
		/// APを求める
		/// </summary>
		/// <returns>The ap now.</returns>
		public int GetApNow()
		{
			// One AP per 300 seconds since pc.ap_time, capped at ap_max. Example: clientTime 4600,
			// ap_time 1000 and ap_max 20 give 3600 / 300 = 12; clientTime 8000 would give 23,
			// capped to 20.
			int apNow = (clientTime - DATAPOOL.root.pc.ap_time) / 300;
			apNow = apNow > DATAPOOL.root.pc.ap_max ? DATAPOOL.root.pc.ap_max : apNow;
			
			// 変化があるならMainStatusの再描画
			if(_lastAP != apNow){
				// Stored before MainStatusUpdate because MainStatusUpdate calls GetApNow again;
				// that nested call then sees no change and returns without another redraw.
				_lastAP = apNow;
				 MainStatusUpdate();
			}
			
			return apNow;
		}
		
		/// <summary>
		/// タイマーをリセット
		/// </summary>
		public void ResetTimer()
		{
			// clientTime then restarts from DATAPOOL.root.current_time and grows again from the
			// current real time.
			_inittimer = Time.realtimeSinceStartup;
			_timer = 0f;
		}
		
		/// <summary>
		/// プレイヤーのAPMaxを更新する
		/// </summary>
		public void UpdateAPMax(int max)
		{
			// Drawn as a slash and the max, such as "/50", beside the current AP number.
			_numApMax.UpdateNumber("/" + max.ToString(), dd_Number.NumberColor.ORANGE, false);
		}

		/// <summary>
		/// プレイヤーのAP値を更新する
		/// </summary>
		public void UpdateAPNum(int num)
		{
			_numApNum.UpdateNumber(num.ToString(), dd_Number.NumberColor.YELLOW, false);
		}

		/// <summary>
		/// プレイヤーのレベルを更新する
		/// </summary>
		public void UpdateLevel(int exp)
		{
			// Level and bar progress are both derived from the total exp through the data pool.
			int lv = dd_DataPool.root.GetPlayerExpToLevel(exp);
			int[] nextExp = dd_DataPool.root.GetNextExpAndNowExpPlayer(exp);
			_numLevel.UpdateNumber(lv.ToString(), dd_Number.NumberColor.WHITE, false);
			// Example: nextExp {200, 50} gives a slider value of 0.25 and the label "150EXP";
			// index 0 acts as the size of the level step and index 1 as the progress within it.
			float ratio = (float)nextExp[1] / (float)nextExp[0];
			UISlider next = _goBarNextLevel.GetComponent<UISlider>();
			next.value = ratio;
			
			
			_labelNextExp.text = (nextExp[0] - nextExp[1]).ToString() + "EXP";
		}
		
		/// <summary>
		/// レベル・経験値更新用
		/// </summary>
		public void UpdateExp(int afterExp, int beforeExp, System.Action<string> listener)
		{
			// Kept until the end of the asynchronous chain started below.
			_expUpdateListener = listener;
			
			afterLevel = dd_DataPool.root.GetPlayerExpToLevel(afterExp);
			beforeLevel = dd_DataPool.root.GetPlayerExpToLevel(beforeExp);
			
			levelcurrent = beforeLevel;
			
			// CreateLevelUpDialog compares this shared copy against afterLevel to decide whether
			// to open another dialog.
			dd_DataCommon.root.beforeLevel = levelcurrent;
			
			// True only when this gain crosses level 3, for example 2 to 4; 3 to 5 or 1 to 2 leave
			// it false.
			if(beforeLevel < 3 && 3 <= afterLevel){
				dd_DataCommon.root.isCanteenOpen = true;
			}else{
				dd_DataCommon.root.isCanteenOpen = false;
			}
			
			int[] nextExp = dd_DataPool.root.GetNextExpAndNowExpPlayer(afterExp);
			
			// Fill for the last gauge pass, using the same formula as UpdateLevel.
			_afterExpRatio = (float)nextExp[1] / (float)nextExp[0];
			

			_updateLevelNum = afterLevel - beforeLevel;

			dd_DataCommon.root.levelupNum = _updateLevelNum;

			
			// SE再生
			_expupse = RootController.root.soundController.PlaySE(9, true, 1.0f);

			// The animation runs on after this returns, so callers learn it has finished only
			// through the listener.
			SetExpGauge();
		}

		/// <summary>
		/// レベルアップ演出用
		/// </summary>
		void SetExpGauge()
		{
			// A new dd_Gauge is added to the bar on every pass: one per level gained, plus one
			// final pass.
			dd_Gauge gauge = _goBarNextLevel.AddComponent<dd_Gauge>();
			
			// Example: before level 4, after 6. The bar fills to 1 and OnLevelUpNext shows 5,
			// fills to 1 again to show 6, then fills to _afterExpRatio and calls OnLevelUpEnd.
			if(levelcurrent < afterLevel){
				gauge.SetGauge(1f, OnLevelUpNext);
			}else{
				gauge.SetGauge(_afterExpRatio, OnLevelUpEnd);
			}
		}

		/// <summary>
		/// レベルアップ時、レベル表示、ゲージをリセットする
		/// </summary>
		void OnLevelUpNext(string result)
		{
			// Shows the next level and empties the bar, so the next fill starts from zero.
			levelcurrent ++;
			_numLevel.UpdateNumber(levelcurrent.ToString(), dd_Number.NumberColor.WHITE, false);
			UISlider next = _goBarNextLevel.GetComponent<UISlider>();
			next.value = 0f;
			SetExpGauge();
		}

		/// <summary>
		/// レベルアップ演出終了時判定
		/// </summary>
		void OnLevelUpEnd(string result)
		{
			// Stops the sound effect from UpdateExp once the gauge has settled.
			if(_expupse != null){
				_expupse.Stop();
				_expupse = null;
			}
			
			// With a level gain, the chain goes on through the effect and the dialogs, and
			// CreateLevelUpDialog calls the listener; without one, the listener is called here.
			if(beforeLevel < afterLevel){
				// AP回復通知削除
				DDLocalNotification.root.ClearAPRecovery();
				
				RootController.root.soundController.PlayJINGLE(2);
				RootController.root.effectController.SetLwfEvent("plvup", OnLevelUpEffectEnd);
			}else{
				if(_expUpdateListener != null){
					_expUpdateListener("UpdateExpFinish");
				}
			}
		}

		/// <summary>
		/// エフェクトの終了時判断
		/// </summary>
		public void OnLevelUpEffectEnd(string result)
		{
			// The effect is released before the first dialog opens.
			RootController.root.effectController.ReleaseLwf();
			
			// The null and empty arguments only satisfy the callback signature;
			// CreateLevelUpDialog does not read them.
			CreateLevelUpDialog(null, string.Empty);
			
		}
		
		/// <summary>
		/// レベルアップダイアログを生成する（レベルアップ最終回）
		/// </summary>
		void CreateLevelUpDialog(GameObject dialog, string message)
		{
			// ダイログ側で最終回の時自己判断させている
			
			if(dd_DataCommon.root.beforeLevel < afterLevel){
				// Passes itself as the dialog callback, so each closed dialog checks the condition
				// again. This method never changes dd_DataCommon.root.beforeLevel, so the
				// repetition stops only once the dialog side raises it to afterLevel.
				RootController.root.dialogController.SetDialog(DIALOG_ID.PLAYER_LEVEL_UP_DIALOG, CreateLevelUpDialog);
			}else{
				if(_expUpdateListener != null){
					_expUpdateListener("UpdateExpFinish");
				}
			}
		}
		
		
		public bool isEffect()
		{
			return _isEffect;
		}
		
		/// <summary>
		/// プレイヤーのAP回復時間を更新する
		/// </summary>
		public void UpdateAPTime()
		{
			if(DATAPOOL.root == null || DATAPOOL.root.pc == null){
				return;
			}
			
			// Seconds until AP is full. Example: ap_time 1000, ap_max 10 and clientTime 2500 give
			// 1000 + 3000 - 2500 = 1500, shown as 25:00.
			int nextRecoverSecond = DATAPOOL.root.pc.ap_time + (300 * DATAPOOL.root.pc.ap_max) - clientTime;
			int min = 0;
			int sec = 0;
			
			// At full AP the display stays at 00:00. This GetApNow call can also trigger a full
			// MainStatusUpdate when AP has changed.
			if(GetApNow() != DATAPOOL.root.pc.ap_max){
				min = nextRecoverSecond / 60;
				sec = nextRecoverSecond % 60;
			}
			
			// D2 pads to two digits, so 5 minutes 7 seconds shows "05:07"; minutes are not wrapped
			// at 59.
			_numApTime.UpdateNumber(min.ToString("D2") + ":" + sec.ToString("D2"), dd_Number.NumberColor.WHITE, false);
			_numApTime.UpdateDepth(10);
		}

        /// <summary>
        /// プレイヤーの名前を更新
        /// </summary>
        /// <param name="name">Name.</param>
        public void UpdateName(string name)
        {
            _labelName.text = name;
        }

		/// <summary>
		/// プレイヤーのAP回復ゲージを更新する
		/// </summary>
		void UpdateAPBar()
		{
			// A new dd_Gauge is added on each call. Example: 5 AP of 10 fills to 0.5.
			dd_Gauge gauge = _goBarAp.AddComponent<dd_Gauge>();
			gauge.SetGauge((float)GetApNow() / (float)DATAPOOL.root.pc.ap_max, null);
		}
		
		/// <summary>
		/// MainStatus.root見出しを更新する
		/// </summary>
		public void UpdateTitle(string spriateName)
		{
			_spriteTitle.spriteName = spriateName;
		}
		
		/// <summary>
		/// The same estimate Update computes each frame, for code that needs server-relative time.
		/// </summary>
		public int GetClientTime()
		{
			return clientTime;
		}
		
		/// <summary>
		/// ソート名を更新する（フォーメーションビュー用を含む）
		/// </summary>
		public void UpdateSort(SORT sortID)
		{
			// VIEW_PARAMS uses the stored formation view index and a different button sprite;
			// every other value indexes SP_SORT directly.
			if(sortID == SORT.VIEW_PARAMS){
				// ステータスソート

				_viewformationparam = LocalStore.ViewFormationParam;
				// The index read from LocalStore must be 0 to 5 for SP_VIEWPARAMS.
				_spriteSort.spriteName = SP_VIEWPARAMS[_viewformationparam];
				_buttonSort.normalSprite = "button_display_01";
				_spriteSortBg.spriteName = "button_display_01";
			}
			else{
				// 列挙型を利用：並び順が同じでないといけない
				_spriteSort.spriteName = SP_SORT[(int)sortID];
				_buttonSort.normalSprite = "button_gray_02";
				_spriteSortBg.spriteName = "button_gray_02";
			}
		}
		
		public void UpdateCharacterSort()
		{
			// The stored value is used as a SORT index into SP_SORT, so it must be 0 to 9.
			_spriteSort.spriteName = SP_SORT[LocalStore.SortCharacterValue];
			_buttonSort.normalSprite = "button_gray_02";
			_spriteSortBg.spriteName = "button_gray_02";
		}

		public void UpdateWeaponSort()
		{
			// The stored weapon sort value is also used as an SP_SORT index, so it must be 0 to 9.
			_spriteSort.spriteName = SP_SORT[LocalStore.SortWeaponValue];
			_buttonSort.normalSprite = "button_gray_02";
			_spriteSortBg.spriteName = "button_gray_02";
		}
		
		public void UpdateFormationView()
		{
			_viewformationparam = LocalStore.ViewFormationParam;
			_spriteSort.spriteName = SP_VIEWPARAMS[_viewformationparam];
			_buttonSort.normalSprite = "button_display_01";
			_spriteSortBg.spriteName = "button_display_01";
		}

		/// <summary>
		/// ステータスソートを１つ進める
		/// </summary>
		public int NextViewFormationParam()
		{
			// Cycles 0 to 5 and back: from 5 it becomes 6, which equals the array length, so it
			// wraps to 0.
			_viewformationparam ++;
			if(_viewformationparam >= SP_VIEWPARAMS.Length)
			{
				_viewformationparam = 0;
			}
			// Saved before the redraw because UpdateFormationView reads the value back from
			// LocalStore.
			LocalStore.ViewFormationParam = _viewformationparam;

			// ボタン表示更新
			UpdateFormationView();

			return _viewformationparam;
		}

		public void UpdateFriendView()
		{
			_viewfriendparam = LocalStore.ViewFriendParam;
			_spriteSort.spriteName = SP_VIEWFRIENDPARAMS[_viewfriendparam];
			_buttonSort.normalSprite = "button_display_01";
			_spriteSortBg.spriteName = "button_display_01";
		}
		
		public int NextViewFriendParam()
		{
			// Cycles 0, 1, 2, 0, and is saved before UpdateFriendView reads it back from
			// LocalStore.
			_viewfriendparam ++;
			if(_viewfriendparam >= SP_VIEWFRIENDPARAMS.Length)
			{
				_viewfriendparam = 0;
			}
			LocalStore.ViewFriendParam = _viewfriendparam;
			UpdateFriendView();

			return _viewfriendparam;
		}

	
		/// <summary>
		/// ソートIDを更新
		/// </summary>
		public void UpdateSortID(int sortvalue)
		{
				// Maps 0 to 7 onto the SORT values with the same number; any other value,
				// including 8 and 9, leaves dd_DataCommon.root._sortID unchanged.
				switch (sortvalue){
				case 0:
					dd_DataCommon.root._sortID = MainStatus.SORT.RARITY;
					break;
				case 1:
					dd_DataCommon.root._sortID = MainStatus.SORT.HP;
					break;
				case 2:
					dd_DataCommon.root._sortID = MainStatus.SORT.ATK;
					break;
				case 3:
					dd_DataCommon.root._sortID = MainStatus.SORT.DEF;
					break;
				case 4:
					dd_DataCommon.root._sortID = MainStatus.SORT.SPD;
					break;
				case 5:
					dd_DataCommon.root._sortID = MainStatus.SORT.TYPE;
					break;
				case 6:
					dd_DataCommon.root._sortID = MainStatus.SORT.ATR;
					break;
				case 7:
					dd_DataCommon.root._sortID = MainStatus.SORT.GET;
					break;
				}
		}
		
		/// <summary>
		/// 配列をListに変換
		/// </summary>
		static List<dd_Character> ArrayToList(dd_Character[] arrChara)
		{
			// Copies into a new list, so sorting never reorders the caller's array.
			List<dd_Character> list = new List<dd_Character>();
			for(int i = 0; i < arrChara.Length; i ++)
			{
				list.Add(arrChara[i]);
			}
			return list;
		}
		
		static List<dd_WeaponIcon> ArrayToList(dd_WeaponIcon[] arrWeapon)
		{
			List<dd_WeaponIcon> list = new List<dd_WeaponIcon>();
			for(int i = 0; i < arrWeapon.Length; i ++)
			{
				list.Add(arrWeapon[i]);
			}
			return list;
		}

		/// <summary>
		/// List.Sort expects a comparator: a negative result puts a first, a positive one puts b
		/// first.
		/// </summary>
		public delegate int SortCharaComp(dd_Character a, dd_Character b);
		public delegate dd_Character[] SortCharaFunc(dd_Character[] charaList);
		public delegate int SortWeaponComp(dd_WeaponIcon a, dd_WeaponIcon b);
		public delegate dd_WeaponIcon[] SortWeaponFunc(dd_WeaponIcon[] charaList);

		/// <summary>
		/// Sorts in tiers: characters with CheckActiveCheckNum true come first, then those with
		/// CheckActiveFormation true, then HP from high to low, then CompareOther. Every icon is
		/// then set to display its HP.
		/// </summary>
		public static dd_Character[] SortHP(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			// b minus a sorts in descending order: HP 500 against 300 returns -200, so the 500 one
			// comes first.
			SortCharaComp other = (a, b) => a.GetCharaData().hp == b.GetCharaData().hp ? CompareOther(a, b) : b.GetCharaData().hp - a.GetCharaData().hp;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewUpdateParam(chara.GetCharaData().hp, dd_Number.NumberColor.PARAM_HP);
			}
			return lstChara.ToArray();
		}

		/// <summary>
		/// Weapon tiers: CheckNotDataFlag true first, then CheckActiveCheck, then CheckActiveEquip,
		/// then def_hp from high to low, then the weapon CompareOther.
		/// </summary>
		public static dd_WeaponIcon[] SortHP(dd_WeaponIcon[] list)
		{
			List<dd_WeaponIcon> lstWeapon = ArrayToList(list);
			SortWeaponComp other = (a, b) => a.GetSDWeapon().def_hp == b.GetSDWeapon().def_hp ? CompareOther(a, b) : b.GetSDWeapon().def_hp - a.GetSDWeapon().def_hp;
			SortWeaponComp equip = (a, b) => a.CheckActiveEquip() == b.CheckActiveEquip() ? other(a, b) : a.CheckActiveEquip() ? -1 : 1;
			SortWeaponComp check = (a, b) => a.CheckActiveCheck() == b.CheckActiveCheck() ? equip(a, b) : a.CheckActiveCheck() ? -1 : 1;
			lstWeapon.Sort(delegate(dd_WeaponIcon a, dd_WeaponIcon b) {
				return a.CheckNotDataFlag() == b.CheckNotDataFlag() ? check(a, b) : a.CheckNotDataFlag() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_WeaponIcon weapon in lstWeapon)
			{
				weapon.ViewUpdateParam(weapon.GetSDWeapon().def_hp, dd_Number.NumberColor.PARAM_HP);
			}
			return lstWeapon.ToArray();
		}
		
		/// <summary>
		/// Same tiers as the character SortHP, with atk as the stat.
		/// </summary>
		public static dd_Character[] SortATK(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other = (a, b) => a.GetCharaData().atk == b.GetCharaData().atk ? CompareOther(a, b) : b.GetCharaData().atk - a.GetCharaData().atk;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewUpdateParam(chara.GetCharaData().atk, dd_Number.NumberColor.PARAM_ATK);
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// Same tiers as the weapon SortHP, with def_atk as the stat.
		/// </summary>
		public static dd_WeaponIcon[] SortATK(dd_WeaponIcon[] list)
		{
			List<dd_WeaponIcon> lstWeapon = ArrayToList(list);
			SortWeaponComp other = (a, b) => a.GetSDWeapon().def_atk == b.GetSDWeapon().def_atk ? CompareOther(a, b) : b.GetSDWeapon().def_atk - a.GetSDWeapon().def_atk;
			SortWeaponComp equip = (a, b) => a.CheckActiveEquip() == b.CheckActiveEquip() ? other(a, b) : a.CheckActiveEquip() ? -1 : 1;
			SortWeaponComp check = (a, b) => a.CheckActiveCheck() == b.CheckActiveCheck() ? equip(a, b) : a.CheckActiveCheck() ? -1 : 1;
			lstWeapon.Sort(delegate(dd_WeaponIcon a, dd_WeaponIcon b) {
				return a.CheckNotDataFlag() == b.CheckNotDataFlag() ? check(a, b) : a.CheckNotDataFlag() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_WeaponIcon weapon in lstWeapon)
			{
				weapon.ViewUpdateParam(weapon.GetSDWeapon().def_atk, dd_Number.NumberColor.PARAM_ATK);
			}
			return lstWeapon.ToArray();
		}
		
		/// <summary>
		/// Same tiers as the character SortHP, with def as the stat.
		/// </summary>
		public static dd_Character[] SortDEF(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other = (a, b) => a.GetCharaData().def == b.GetCharaData().def ? CompareOther(a, b) : b.GetCharaData().def - a.GetCharaData().def;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewUpdateParam(chara.GetCharaData().def, dd_Number.NumberColor.PARAM_DEF);
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// Same tiers as the weapon SortHP, with def_def as the stat.
		/// </summary>
		public static dd_WeaponIcon[] SortDEF(dd_WeaponIcon[] list)
		{
			List<dd_WeaponIcon> lstWeapon = ArrayToList(list);
			SortWeaponComp other = (a, b) => a.GetSDWeapon().def_def == b.GetSDWeapon().def_def ? CompareOther(a, b) : b.GetSDWeapon().def_def - a.GetSDWeapon().def_def;
			SortWeaponComp equip = (a, b) => a.CheckActiveEquip() == b.CheckActiveEquip() ? other(a, b) : a.CheckActiveEquip() ? -1 : 1;
			SortWeaponComp check = (a, b) => a.CheckActiveCheck() == b.CheckActiveCheck() ? equip(a, b) : a.CheckActiveCheck() ? -1 : 1;
			lstWeapon.Sort(delegate(dd_WeaponIcon a, dd_WeaponIcon b) {
				return a.CheckNotDataFlag() == b.CheckNotDataFlag() ? check(a, b) : a.CheckNotDataFlag() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_WeaponIcon weapon in lstWeapon)
			{
				weapon.ViewUpdateParam(weapon.GetSDWeapon().def_def, dd_Number.NumberColor.PARAM_DEF);
			}
			return lstWeapon.ToArray();
		}
		
		/// <summary>
		/// Same tiers by mag; the value is shown in GREEN rather than a PARAM colour.
		/// </summary>
		public static dd_Character[] SortCharaMAG(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other = (a, b) => a.GetCharaData().mag == b.GetCharaData().mag ? CompareOther(a, b) : b.GetCharaData().mag - a.GetCharaData().mag;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewUpdateParam(chara.GetCharaData().mag, dd_Number.NumberColor.GREEN);
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// Same tiers by res, also shown in GREEN.
		/// </summary>
		public static dd_Character[] SortCharaRES(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other = (a, b) => a.GetCharaData().res == b.GetCharaData().res ? CompareOther(a, b) : b.GetCharaData().res - a.GetCharaData().res;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewUpdateParam(chara.GetCharaData().res, dd_Number.NumberColor.GREEN);
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// Same tiers as the character SortHP, with spd as the stat.
		/// </summary>
		public static dd_Character[] SortSPD(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other = (a, b) => a.GetCharaData().spd == b.GetCharaData().spd ? CompareOther(a, b) : b.GetCharaData().spd - a.GetCharaData().spd;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewUpdateParam(chara.GetCharaData().spd, dd_Number.NumberColor.PARAM_SPD);
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// Same tiers as the weapon SortHP, with def_spd as the stat.
		/// </summary>
		public static dd_WeaponIcon[] SortSPD(dd_WeaponIcon[] list)
		{
			List<dd_WeaponIcon> lstWeapon = ArrayToList(list);
			SortWeaponComp other = (a, b) => a.GetSDWeapon().def_spd == b.GetSDWeapon().def_spd ? CompareOther(a, b) : b.GetSDWeapon().def_spd - a.GetSDWeapon().def_spd;
			SortWeaponComp equip = (a, b) => a.CheckActiveEquip() == b.CheckActiveEquip() ? other(a, b) : a.CheckActiveEquip() ? -1 : 1;
			SortWeaponComp check = (a, b) => a.CheckActiveCheck() == b.CheckActiveCheck() ? equip(a, b) : a.CheckActiveCheck() ? -1 : 1;
			lstWeapon.Sort(delegate(dd_WeaponIcon a, dd_WeaponIcon b) {
				return a.CheckNotDataFlag() == b.CheckNotDataFlag() ? check(a, b) : a.CheckNotDataFlag() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_WeaponIcon weapon in lstWeapon)
			{
				weapon.ViewUpdateParam(weapon.GetSDWeapon().def_spd, dd_Number.NumberColor.PARAM_SPD);
			}
			return lstWeapon.ToArray();
		}
		
		/// <summary>
		/// After the selection and formation tiers: job from low to high, then SD ID from high to
		/// low, then rarity from low to high, then level from high to low. Icons then go back to
		/// showing their level.
		/// </summary>
		public static dd_Character[] SortType(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other5th = (a, b) => a.GetSDChara().rarity == b.GetSDChara().rarity ? b.GetCharaData().level - a.GetCharaData().level : a.GetSDChara().rarity - b.GetSDChara().rarity;	// レア外れ値ぎある。この職ではありえない
			SortCharaComp other4th = (a, b) => a.GetSDChara().ID == b.GetSDChara().ID ? other5th(a, b) : b.GetSDChara().ID - a.GetSDChara().ID;
			SortCharaComp other3rd = (a, b) => a.GetSDChara().job == b.GetSDChara().job ? other4th(a, b) : a.GetSDChara().job - b.GetSDChara().job;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other3rd(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewLevel();
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// After the three weapon tiers: job from low to high, then CompareOther. Icons then return
		/// to their default display through the no-argument ViewUpdateParam.
		/// </summary>
		public static dd_WeaponIcon[] SortType(dd_WeaponIcon[] list)
		{
			List<dd_WeaponIcon> lstWeapon = ArrayToList(list);
			SortWeaponComp other = (a, b) => a.GetSDWeapon().job == b.GetSDWeapon().job ? CompareOther(a, b) : a.GetSDWeapon().job - b.GetSDWeapon().job;
			SortWeaponComp equip = (a, b) => a.CheckActiveEquip() == b.CheckActiveEquip() ? other(a, b) : a.CheckActiveEquip() ? -1 : 1;
			SortWeaponComp check = (a, b) => a.CheckActiveCheck() == b.CheckActiveCheck() ? equip(a, b) : a.CheckActiveCheck() ? -1 : 1;
			lstWeapon.Sort(delegate(dd_WeaponIcon a, dd_WeaponIcon b) {
				return a.CheckNotDataFlag() == b.CheckNotDataFlag() ? check(a, b) : a.CheckNotDataFlag() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_WeaponIcon weapon in lstWeapon)
			{
				weapon.ViewUpdateParam();
			}
			return lstWeapon.ToArray();
		}
		
		/// <summary>
		/// Like SortType, but ordered by attribute from low to high in place of job.
		/// </summary>
		public static dd_Character[] SortAtr(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other5th = (a, b) => a.GetSDChara().rarity == b.GetSDChara().rarity ? b.GetCharaData().level - a.GetCharaData().level : a.GetSDChara().rarity - b.GetSDChara().rarity;	// レア外れ値があるがこの情報では起きない
			SortCharaComp other4th = (a, b) => a.GetSDChara().ID == b.GetSDChara().ID ? other5th(a, b) : b.GetSDChara().ID - a.GetSDChara().ID;
			SortCharaComp other3rd = (a, b) => a.GetSDChara().attribute == b.GetSDChara().attribute ? other4th(a, b) : a.GetSDChara().attribute - b.GetSDChara().attribute;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other3rd(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewLevel();
			}
			return lstChara.ToArray();
		}
		
		public static dd_Character[] SortGet(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			// After the two tiers, a higher character data id comes first.
			SortCharaComp other = (a, b) => b.GetCharaData().id - a.GetCharaData().id;	// 値が最初からソートされたものを送られているのでソートしなくて良いが、変更がある場合の対応
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewLevel();
			}
			return lstChara.ToArray();
		}
		
		public static dd_WeaponIcon[] SortGet(dd_WeaponIcon[] list)
		{
			List<dd_WeaponIcon> lstWeapon = ArrayToList(list);
			// After the three tiers, a higher weapon data id comes first.
			SortWeaponComp other = (a, b) => b.GetWeaponData().id - a.GetWeaponData().id;	// 値が最初からソートされたものを送られているのでソートしなくて良いが、変更がある場合の対応
			SortWeaponComp equip = (a, b) => a.CheckActiveEquip() == b.CheckActiveEquip() ? other(a, b) : a.CheckActiveEquip() ? -1 : 1;
			SortWeaponComp check = (a, b) => a.CheckActiveCheck() == b.CheckActiveCheck() ? equip(a, b) : a.CheckActiveCheck() ? -1 : 1;
			lstWeapon.Sort(delegate(dd_WeaponIcon a, dd_WeaponIcon b) {
				return a.CheckNotDataFlag() == b.CheckNotDataFlag() ? check(a, b) : a.CheckNotDataFlag() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_WeaponIcon weapon in lstWeapon)
			{
				weapon.ViewUpdateParam();
			}
			return lstWeapon.ToArray();
		}
		
		public static dd_Character[] SortRarity(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			// The rarity order is exactly CompareOther: rarity, level, chara_id and then id, each
			// from high to low.
			SortCharaComp other = CompareOther;	// 値が最初からソートされたものを送られているのでソートしなくて良いが、変更がある場合の対応
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewLevel();
			}
			return lstChara.ToArray();
		}
		
		public static dd_WeaponIcon[] SortRarity(dd_WeaponIcon[] list)
		{
			List<dd_WeaponIcon> lstWeapon = ArrayToList(list);
			// The weapon CompareOther orders by rarity from high to low, then by id.
			SortWeaponComp other = CompareOther;	// 値が最初からソートされたものを送られているのでソートしなくて良いが、変更がある場合の対応
			SortWeaponComp equip = (a, b) => a.CheckActiveEquip() == b.CheckActiveEquip() ? other(a, b) : a.CheckActiveEquip() ? -1 : 1;
			SortWeaponComp check = (a, b) => a.CheckActiveCheck() == b.CheckActiveCheck() ? equip(a, b) : a.CheckActiveCheck() ? -1 : 1;
			lstWeapon.Sort(delegate(dd_WeaponIcon a, dd_WeaponIcon b) {
				return a.CheckNotDataFlag() == b.CheckNotDataFlag() ? check(a, b) : a.CheckNotDataFlag() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_WeaponIcon weapon in lstWeapon)
			{
				weapon.ViewUpdateParam();
			}
			return lstWeapon.ToArray();
		}
		
		public static dd_Character[] SortLV(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			// Level from high to low, with CompareOther breaking ties.
			SortCharaComp other = (a, b) => a.GetCharaData().level == b.GetCharaData().level ? CompareOther(a, b) : b.GetCharaData().level - a.GetCharaData().level;
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});
			
			foreach(dd_Character chara in lstChara)
			{
				chara.ViewLevel();
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// After the two tiers: GetSkillViewType from low to high, chara_id from high to low, level
		/// from high to low, then CompareOther. Icons then show their skill type.
		/// </summary>
		public static dd_Character[] SortSkill(dd_Character[] list)
		{
			List<dd_Character> lstChara = ArrayToList(list);
			SortCharaComp other5th = (a, b) => a.GetCharaData().level == b.GetCharaData().level ? CompareOther(a, b) : b.GetCharaData().level - a.GetCharaData().level;	// 外れ値あるがソートしなくても起きない
			SortCharaComp other4th = (a, b) => a.GetCharaData().chara_id == b.GetCharaData().chara_id ? other5th(a, b) : b.GetCharaData().chara_id - a.GetCharaData().chara_id;
			SortCharaComp other3rd = (a, b) => a.GetSkillViewType() == b.GetSkillViewType() ? other4th(a, b) : a.GetSkillViewType() - b.GetSkillViewType();	// 未ソートROM情報でセット済み LeaderSkill - ActiveSkill - None
			SortCharaComp formation = (a, b) => a.CheckActiveFormation() == b.CheckActiveFormation()	? other3rd(a, b) : a.CheckActiveFormation() ? -1 : 1;
			lstChara.Sort(delegate(dd_Character a, dd_Character b) {
				return a.CheckActiveCheckNum() == b.CheckActiveCheckNum() ? formation(a, b) : a.CheckActiveCheckNum() ? -1 : 1;	// 選択しているキャラをトップ
			});

			foreach(dd_Character chara in lstChara)
			{
				chara.ViewSkillType();
			}
			return lstChara.ToArray();
		}
		
		/// <summary>
		/// 外れ値用キャラクター比較
		/// </summary>
		static int CompareOther(dd_Character a, dd_Character b)
		{
			// Example: equal rarity with levels 30 and 40 returns 40 - 30 = 10, so b (level 40)
			// comes first. The final id step makes two entries compare equal only when they share
			// an id.
			if(a.GetSDChara().rarity == b.GetSDChara().rarity){
				if(a.GetCharaData().level == b.GetCharaData().level){
					if(a.GetCharaData().chara_id == b.GetCharaData().chara_id){
						return b.GetCharaData().id - a.GetCharaData().id;
					}
					return b.GetCharaData().chara_id - a.GetCharaData().chara_id;
				}
				return b.GetCharaData().level - a.GetCharaData().level;
			}
			return b.GetSDChara().rarity - a.GetSDChara().rarity;
		}
		
		static int CompareOther(dd_WeaponIcon a, dd_WeaponIcon b)
		{
			
			if(a.GetSDWeapon().rarity == b.GetSDWeapon().rarity){
				// Within equal rarity, an entry without weapon data goes after one that has data.
				if(a.GetWeaponData() == null) {
					return 1;
				}
				if(b.GetWeaponData() == null) {
					return -1;
				}
				return b.GetWeaponData().id - a.GetWeaponData().id;
			}
			return b.GetSDWeapon().rarity - a.GetSDWeapon().rarity;
		}
		
		public void SetTickerText(string[] textList)
		{
			// Replaces earlier texts; the labels pick them up only at the next InitTicker.
			_labelList.Clear();
			foreach(string str in textList){
				Debug.Log("SetTickerText:" + str);
				_labelList.Add(str);
			}
		}

		public void InitTicker()
		{
			// Text handout restarts from the first entry.
			_labelNum = 0;
			
			// 初期位置を合わせる
			for(int idx = 0; idx < _TICKER_MAX; idx++){
				_goTicker[idx].transform.localPosition = Vector3.zero;
			}
			
			for(int idx = 0; idx < _TICKER_MAX; idx++){
				
				UILabel label = _goTicker[idx].GetComponent<UILabel>();
				
				label.text = GetNextTickerText();
				if(idx < (_TICKER_MAX - 1)){
					// Lays the labels end to end with a 20-unit gap: label 0 at x 0 and 300 wide
					// puts label 1 at x 320. With fewer than four texts they repeat, and with none
					// every label is empty.
					float end = _goTicker[idx].transform.localPosition.x + label.printedSize.x + 20f;
					_goTicker[idx + 1].transform.localPosition = new Vector3(end, 0f, 0f);
				}
			}
			
			// A zero-duration tween snaps the parent back to the origin and replaces any tween
			// still running on it.
			TweenPosition tp = TweenPosition.Begin (_goTickerParent, 0.0f, Vector3.zero);
			// Scrolling waits until StartTicker's tweens finish again.
			_tickerStartFlag = false;
		}
		
		string GetNextTickerText()
		{
			// For texts A, B and C the calls return A, B, C, A and so on; an empty list returns an
			// empty string without moving _labelNum.
			if(_labelList == null || _labelList.Count == 0){
				return string.Empty;
			}

			string returnLabel = _labelList[_labelNum];
			_labelNum ++;
			if(_labelNum >= _labelList.Count){
				_labelNum = 0;
			}

			return returnLabel;
		}
		
		public void StartTicker()
		{
			Vector3 posball = new Vector3 (_LABEL_END_POS, 2f, 0f);
			// A 0.2-second ease-out slide to _LABEL_END_POS; when it finishes it starts
			// OnMoveFineshed.
			TweenPosition tp = TweenPosition.Begin (_goTickerParent, 0.2f, posball);
			tp.method = UITweener.Method.EaseOut;
			EventDelegate.Set(tp.onFinished, OnMoveFineshed);
		}
		
		void OnMoveFineshed()
		{
			Vector3 posball = new Vector3 (_LABEL_END_POS, 2f, 0f);
			// It tweens to the position already reached, so this 0.5-second tween acts as a pause
			// before scrolling is enabled.
			TweenPosition tp = TweenPosition.Begin (_goTickerParent, 0.5f, posball);
			tp.method = UITweener.Method.EaseOut;
			EventDelegate.Set(tp.onFinished, OnWaitFineshed);
		}
		
		public void SetTickerActive(bool isenabled)
		{
			_goTickerParent.SetActive(isenabled);
		}
		
		void OnWaitFineshed()
		{
			_tickerStartFlag = true;
		}
		
		void UpdateTickerPos()
		{
			if(!_tickerStartFlag){
				return;
			}

			// Each label moves 1 unit left per frame, so the scroll speed follows the frame rate.
			for(int idx = 0; idx < _TICKER_MAX; idx++){
				Vector3 ballpos = _goTicker[idx].transform.localPosition;
				_goTicker[idx].transform.localPosition = new Vector3(ballpos.x - 1f, ballpos.y, ballpos.z);
				
				// 見えなくなっていたら再配置
				UILabel label = _goTicker[idx].GetComponent<UILabel>();
				// Uses the position from before this frame's move. Once a label's right edge is
				// more than 100 units left of the parent's origin, it is placed after the previous
				// label (label 0 after label 3), keeping its text, so the same four texts keep
				// circling.
				if((ballpos.x + label.printedSize.x) < -100f){
					
					int prevIdx = (idx - 1) >= 0 ? (idx - 1) : (_TICKER_MAX - 1);
					UILabel preLabel = _goTicker[prevIdx].GetComponent<UILabel>();
					float end = _goTicker[prevIdx].transform.localPosition.x + preLabel.printedSize.x + 20f;
					
					_goTicker[idx].transform.localPosition = new Vector3(end, 0f, 0f);
					
				}
			}
		}
		
		public void SetArenaTicketNum(int num)
		{
			// Looked up on each call rather than cached in Initialize.
			dd_Number arenaNum = transform.Find("Camera/Anchor/Panel_Arena/Arena/Numbers_Num").GetComponent<dd_Number>();
			arenaNum.UpdateNumber(num.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
			arenaNum.UpdateDepth(35);
		}
		
		public void SetArenaTicketMax(int max)
		{
			dd_Number arenaMax = transform.Find("Camera/Anchor/Panel_Arena/Arena/Numbers_Base").GetComponent<dd_Number>();
			arenaMax.UpdateNumber("/" + max.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
			arenaMax.UpdateDepth(35);
		}

		/// <summary>
		/// Y座標を移動するアニメーション
		/// </summary>
		/// <param name="posY">位置Y.</param>
		public void MoveMainStatusY(EventDelegate.Callback callBack, float posY)
		{
			// All six panels move to the same local y and keep their own x and z.
			GameObject goMainStatus = transform.Find("Camera/Anchor/MainStatus").gameObject;
			GameObject goPlaceName = transform.Find("Camera/Anchor/Panel_Place").gameObject;
			GameObject goSortTab = transform.Find("Camera/Anchor/Panel_Sort").gameObject;
			GameObject goArena = transform.Find("Camera/Anchor/Panel_Arena").gameObject;
			GameObject goLineUpTab = transform.Find("Camera/Anchor/Panel_LineUp").gameObject;
			GameObject goOrb = transform.Find("Camera/Anchor/Panel_Orb").gameObject;
			
			// callBack is attached to each of the six tweens, so it runs once per panel, up to six
			// times.
			MoveMainStatusYOne(callBack, posY, goMainStatus);
			MoveMainStatusYOne(callBack, posY, goPlaceName);
			MoveMainStatusYOne(callBack, posY, goSortTab);
			MoveMainStatusYOne(callBack, posY, goArena);
			MoveMainStatusYOne(callBack, posY, goLineUpTab);
			MoveMainStatusYOne(callBack, posY, goOrb);
		}
		
		private void MoveMainStatusYOne(EventDelegate.Callback callBack, float posY, GameObject go)
		{
			Vector3 posAlive = go.transform.localPosition;
			Vector3 posball = new Vector3(posAlive.x, posY, posAlive.z);
			TweenPosition tp = TweenPosition.Begin(go, 0.2f, posball);
			tp.method = UITweener.Method.EaseOut;
			// EventDelegate.Set replaces any earlier onFinished handler on this tween.
			EventDelegate.Set(tp.onFinished, callBack);
		}
		
		public void SwitchNextExpView()
		{
			// The first call moves the panel to x -50 and the next back to -382, both at y -39.
			_flagNextExpView = !_flagNextExpView;
			float tweenTime = 0.2f;
			if(_flagNextExpView)
			{
				TweenPosition.Begin (_goNextExp, tweenTime, new Vector3(-50f, -39f, 0f));
			}
			else
			{
				TweenPosition.Begin (_goNextExp, tweenTime, new Vector3(-382f, -39f, 0f));
			}
		}
		
		public void SetArenaLock(bool islock)
		{
			_lockArena.SetActive(islock);
		}
		
		/// <summary>
		/// 経験値表示の座標を戻すone(経験値獲得時）
		/// </summary>
		public Vector3 GetExpWorldPosition()
		{
			return _gopositionexp.transform.position;
		}

		/// <summary>
		/// ゴールド表示の座標を戻すone(ゴールド獲得時）
		/// </summary>
		public Vector3 GetGoldWorldPosition()
		{
			return _gopositiongold.transform.position;
		}
		
		/// <summary>
		/// FP表示の座標を戻すone(ゴールド獲得時）
		/// </summary>
		public Vector3 GetFpWorldPosition()
		{
			return _gopositionfp.transform.position;
		}
		
		public void CheckStroe()
		{
			// The StoreManager gets OnLoadStore for the load result,
			// OnRestoreUnfinishedTransaction for pending purchases and UpdateMoney as a further
			// callback. The chain runs from load to charge-list fetch to restore.
			_storeManager = StoreManager.Create(OnLoadStore, OnRestoreUnfinishedTransaction, UpdateMoney, null);
		}
		
		public void OnLoadStore(bool isSuccess)
		{
			if(isSuccess)
			{
				// If loading fails, nothing further happens.
				_storeManager.InitializeOnShopChargeListBackGround(OnInitializeOnShopChargeListBackGround);	// ショップアイテム一覧取得
			}
		}
		
		private void OnInitializeOnShopChargeListBackGround(bool isEnable)
		{
			if(isEnable)
			{
				// Runs only once the charge list is available.
				_storeManager.RestoreUnfinishedTransaction();
			}
		}
		
		public void OnRestoreUnfinishedTransaction(string productName)
		{
			// If a dialog is already open, no notice is shown for this product.
			if(!RootController.root.dialogController.isOpen)
			{
				RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, null, CDIALOG_ID.RESUME_PURCHASE);	// 未処理な課金
			}
		}
	}
}
