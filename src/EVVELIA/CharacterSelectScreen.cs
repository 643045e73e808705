/*
 * Shows the tutorial's starting-character choices from static data in a swipeable scroll view,
 * with a row of page dots and portraits that fade by horizontal position. CreateScreen builds the
 * dots and requests two textures per character, and OnDownloadImage counts those callbacks and
 * finishes screen creation only once all of them have arrived. Each frame, Update reads which item
 * is centered, parses its index and refreshes the labels and dots, playing a sound unless the move
 * came from the Next or Previous buttons. Confirming in the dialog runs StartAnimation and then a
 * typewriter speech, after which FinishAnimation and the leader request start together. The
 * _setleader flag, set only after the leader and tutorial-step saves both succeed, holds
 * FinishAnimation until the tutorial scenario can play, which then saves step 200 and moves to the
 * download screen.
 */
using UnityEngine;
using System.Collections;
using DD;
using staticdata;
using System;
using System.Collections.Generic;

namespace EVVELIA
{
	public class CharacterSelectScreen : ScreenBase
	{
        #region data
		/// <summary>
		/// Index of the character whose labels are shown; Update compares it with the centered item
		/// so labels are rebuilt only on change, and later steps read it as the confirmed choice.
		/// </summary>
		private int indexNum;

		/// <summary>
		/// Number of tutorial choices; sizes the dot and chara arrays and sets the texture-callback
		/// target to twice this value.
		/// </summary>
		private int characterNum;

		public GameObject goName;

		public GameObject goTitle;

		public UILabel labelName;
	
		public UILabel labelTitle;

		public UILabel labelFlavor;

		private staticdata.tutorialcharaselect[] charaList;

		private staticdata.chara[] sdSelectedChara;

		public UILabel labelMessage;

		public GameObject buttonOk;

		private UISprite[] spriteCharacterPointList;

		public GameObject prefabCharacterPoint;

		public GameObject parentCharacterPoint;

		/// <summary>
		/// Must hold at least characterNum entries, since every loop indexes it from 0 to
		/// characterNum - 1.
		/// </summary>
		public UITextureWithAlpha[] texcharacters;

		public UICenterOnChildForWrapContent centeronchild;

		private bool[] viewcharacter;

		public UILabel labelwarningmessage1;

		public UILabel labelwarningmessage2;

		public GameObject panelanimation;
		public UITextureWithAlpha texanimation;
		public GameObject goanimation;

		public UIScrollView scrollview;
		public GameObject[] viewparts;
		public GameObject panelmessage;
		public UILabel textanimationname;
		public UILabel textanimationmessage;

		public GameObject panelmask;
		public GameObject panelcharacter;
		public UI2DSprite spbg;
		bool debugview = false;

		dd_TypewriterEffect typewriter;
        #endregion near

		/// <summary>
		/// Set by CenterOnCharacter so the next index change seen in Update skips the swipe sound
		/// once, then cleared.
		/// </summary>
		bool _cancelse;

		/// <summary>
		/// Becomes true only in OnSaveTutorialStep; FinishAnimation polls it before playing the
		/// tutorial scenario.
		/// </summary>
		bool _setleader;

		private string newuuid = "";

		/// <summary>
		/// 生成時の処理.
		/// </summary>
		public override void CreateScreen ()
		{
			SwipeSettings.UpdateMomemtumAmount(scrollview);//スクロール計算

			centeronchild.nextPageThreshold = SwipeSettings.NEXTPAGE_THRESHOLD;//センター座標計算

			charaList = DATAPOOL.root.sd_tutorialcharaselect;
			characterNum = charaList.Length;

			indexNum = 0;

            spriteCharacterPointList = new UISprite[characterNum];

			Vector3 position = parentCharacterPoint.transform.localPosition;//親の座標を取得

			// Starts the dot row half its total width (count × 20) left of the parent; with 5
			// characters and parent x 0, x is -50 and the dots sit at -50, -30, -10, 10, 30.
			float x = position.x - characterNum * 20.0f / 2.0f;

            for (int j = 0; j < characterNum; j++)
            {
                GameObject pointBanner = NGUITools.AddChild(parentCharacterPoint, prefabCharacterPoint);
                // Puts the new dot on the parent's layer so it is drawn with the rest of the
                // panel.
                NGUITools.SetLayer(pointBanner, parentCharacterPoint.layer);

				float pointX = x + j * 20.0f;
				pointBanner.transform.localPosition = new Vector3(pointX , 0f, 0f);

                spriteCharacterPointList[j] = pointBanner.GetComponent<UISprite>();
            }
                
			sdSelectedChara = new staticdata.chara[characterNum];
			for(int i = 0; i < characterNum; i++) {
				sdSelectedChara[i] = dd_DataPool.root.GetSDCharaData(charaList[i].chara_id);

				// Only starts the asset loads; the textures are applied later in OnDownloadImage.
				SetCharaTexture(texcharacters[i], sdSelectedChara[i]);
			}

            // Shows index 0 first, matching indexNum set above.
            SetCharacterData(0);
			UpdateView();

			goName.transform.localPosition = new Vector3(0.0f, 302.0f, 0.0f);
			goTitle.transform.localPosition = new Vector3(0.0f, 270.0f, 0.0f);

			labelwarningmessage1.text = TextDataTopScreen.WARNING_TEXT_SELECT_CHARACTER[0];
			labelwarningmessage2.text = TextDataTopScreen.WARNING_TEXT_SELECT_CHARACTER[1];
		}

        /// <summary>
        /// Sets the character data.
        /// キャラクターデータをセットする.
        /// </summary>
        /// <param name="index">Index.</param>
	    private void SetCharacterData(int index)
	    {
			CharacterLevelUpScreen.SetCharaName(labelTitle, labelName, sdSelectedChara[index]);
			labelFlavor.text = charaList[index].text;
            UpdateCharacterListPoint(index);
	    }
        
		/// <summary>
		/// キャラテクスチャのセッター
		/// </summary>
		/// <param name="main">Main.</param>
		/// <param name="sdChara">sdChara.</param>
		public void SetCharaTexture(UITextureWithAlpha main ,staticdata.chara sdChara)
		{
			// Each character requests a main and a "_mask" bundle, so OnDownloadImage expects
			// characterNum × 2 callbacks; the returned texture getter is not used here.
			VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + sdChara.gra_id, delegate (Func<Texture2D> texture) {
				OnDownloadImage();
			} );

			VGAssetBundleOnDemandLoader.GetTextureLoader("chara" + sdChara.gra_id + "_mask", delegate (Func<Texture2D> texture) {
				OnDownloadImage();
			} );
		}
		
		/// <summary>
		/// Count of finished texture loads; -1 marks completion so further callbacks are ignored.
		/// </summary>
		int _downloadingnum = 0;

		/// <summary>
		/// ダウンロードしていた数を管理
		/// </summary>
		private void OnDownloadImage()
		{
			if (_downloadingnum == -1) return;

			_downloadingnum++;

			// With 3 characters the sixth callback passes this check.
			if (_downloadingnum >= characterNum * 2)
			{
				//生成完了
				_downloadingnum = -1;

                for (int i = 0; i < characterNum; i++)
                {
					ScreenController.SetCharaTexture(texcharacters[i], sdSelectedChara[i].gra_id, null);
                }

				// Screen creation is finished only here, after all textures are loaded, not at the
				// end of this class's CreateScreen.
				base.CreateScreen();
			}
		}
		

		public void Update()
		{
			if (centeronchild == null)
	            return;

			// Runs every frame so portrait alpha follows the scroll position.
			UpdateView();

			GameObject go = centeronchild.centeredObject;
			if (go == null)
				return;

			// The centered object's name must be "Item_" followed by an integer, e.g. "Item_2"
			// gives 2; any other suffix makes int.Parse throw.
			int _index = int.Parse(go.name.Substring("Item_".Length));

			
			if(indexNum == _index)
				return;
			

			// A move started by CenterOnCharacter skips the sound once; a swipe plays sound effect
			// 4.
			if(_cancelse){
				_cancelse = false;
			}

			else{
				RootController.root.soundController.PlaySE(4);
			}
			



        	SetCharacterData(_index);

			indexNum = _index;
		}


		private void UpdateView(){

			for(int i = 0; i < characterNum; i++){
				// Alpha is 1.3 minus the world x distance, clamped to 0.01–1: x 0 gives 1.3 then
				// 1, x 0.5 gives 0.8, x 1.5 gives -0.2 then 0.01.
				float _alpha = 1.3f - Mathf.Abs(texcharacters[i].transform.position.x);
				
				if(_alpha < 0.01f){
					_alpha = 0.01f;
				}
				
				if(_alpha > 1.0f){
					_alpha = 1.0f;
				}

				texcharacters[i].alpha = _alpha;
			}
		}

		/// <summary>
		/// キャラクター指定
		/// </summary>
		/// <param name="num">Number.</param>
		private void CenterOnCharacter (int num)
		{
			// Set before CenterOn so Update treats the resulting index change as button-driven.
			_cancelse = true;
			centeronchild.CenterOn (texcharacters [num].transform);
		}


        /// <summary>
		/// ボタンが押されたので処理をここにかく。
		/// </summary>
		/// <param name="btnname">Btnname.</param>
        public void ButtonClicked(string btnname)
        {
           Debug.Log(btnname);
           switch (btnname)
           {
				case "Button_Back":
					// なにもしない
				break;

				case "Button_Ok":
					// Fills the $BREAKER_NAME$ token of the confirm dialog with the first entry of
					// the character's name array.
					ReplaceTable[] replaceTable = { new ReplaceTable("$BREAKER_NAME$", sdSelectedChara[indexNum].name[0])};

					RootController.root.dialogController.SetDialog(DIALOG_ID.DIALOG_COMMON, OnConfirmCharacterSelect, new DialogCommon.IdWithReplacer(CDIALOG_ID.CHARACTER_SELECT_CONFIRM, replaceTable));
				break;

				case "Button_Next":
					int nextnum = indexNum + 1;

					// Wraps from the last character back to 0.
					if (nextnum >= characterNum)
						nextnum = 0;

					CenterOnCharacter(nextnum);


				break;

				case "Button_Previous":
					int backnum = indexNum - 1;

					// Wraps from the first character to the last.
					if (backnum < 0)
						backnum = characterNum - 1;

					CenterOnCharacter(backnum);
				break;
            }
        }

		private void OnConfirmCharacterSelect(GameObject go, string param)
        {
            // The dialog is released first, whichever button closed it.
            RootController.root.dialogController.ReleaseDialog(go);

            switch (param)
            {
                case "Button_CharacterSelect":

					// indexNum is read again by StartAnimation and OnFinishMessage, so the
					// centered character must stay fixed from here on.
					scrollview.enabled = false;

					//データ格納完了したらルート画面へ飛ばす
					StartCoroutine("StartAnimation");

                break;

                case "Button_No":
                // ダイアログ消して　なにもしないのでここちには制御を持ってこなかった
                break;
            }
        }

		/// <summary>
		/// Timeline: hide the view parts, wait 0.1s, load the chosen portrait, show it, fade it out
		/// while scaling to 1.25 over 0.4s, then fade in the message panel and typewrite the
		/// character's speech, ending in OnFinishMessage.
		/// </summary>
		IEnumerator StartAnimation(){
			SetViewParts(false);

			yield return new WaitForSeconds(0.1f);

			ScreenController.SetCharaTexture(texanimation, sdSelectedChara[indexNum].gra_id, null);

			panelanimation.SetActive(true);

			yield return null;

			// Begin sets the target; the from value is assigned after it so each tween starts from
			// full alpha and unit scale.
			TweenAlpha zo1 = TweenAlpha.Begin(goanimation , 0.4f, 0.0f); zo1.from = 1.0f;
			TweenScale zo2 = TweenScale.Begin(goanimation , 0.4f, new Vector3(1.25f, 1.25f, 1.0f)); zo2.from = new Vector3(1.0f, 1.0f, 1.0f);

			yield return new WaitForSeconds(0.5f);

			textanimationname.text = sdSelectedChara[indexNum].name[0];
			textanimationmessage.text = "";

			yield return null;
			TweenAlpha bo = TweenAlpha.Begin(panelmessage , 0.2f, 1.0f); bo.from = 0.0f;

			panelmessage.SetActive(true);

			yield return new WaitForSeconds(0.3f);

			// Adds a new typewriter component at 32 characters per second; its completion callback
			// drives the rest of the flow.
			typewriter = textanimationmessage.gameObject.AddComponent<dd_TypewriterEffect>();
			typewriter.charsPerSecond = 32;
			typewriter.SetMessage(charaList[indexNum].speech);
			typewriter.SetListener(OnFinishMessage);
		}

		private void OnFinishMessage(string result)
		{

			// FinishAnimation runs alongside the leader request and waits on _setleader before
			// continuing.
			StartCoroutine("FinishAnimation");

			RootController.root.networkController.SetLeader(charaList[indexNum].chara_id,OnCreateUserData);

		}

		public virtual void OnCreateUserData(string result){
			// Any result other than "rc_normal" is only logged, so _setleader stays false and
			// FinishAnimation keeps waiting.
			if (result.Equals("rc_normal") == false) {
				Debug.Log("OnCreateUserData:" + result);
				return;
			}
			else{
				// Saves tutorial step 140 with the third argument false; success is handled in
				// OnSaveTutorialStep.
				RootController.root.networkController.SaveTutorialStep(140, this.OnSaveTutorialStep, false);
			}
		}

		private void OnSaveTutorialStep(string result)
		{
			if (result.Equals("rc_normal") == false) {
				Debug.Log("OnSaveTutorialStep:" + result);
				return;
			}

			//サーバーデータ生成終了処理をここに入れる
			_setleader = true;
		}


		/// <summary>
		/// Waits 2s, fades the mask in over 0.4s, hides the message and character panels behind it,
		/// then waits for _setleader before starting tutorial text 200041 and fading the mask out.
		/// </summary>
		IEnumerator FinishAnimation(){


			yield return new WaitForSeconds(2.0f);

			panelmask.SetActive(true);
			TweenAlpha zo = TweenAlpha.Begin(panelmask, 0.4f, 1.0f); zo.from = 0.0f;

			yield return new WaitForSeconds(1.5f);

			panelmessage.SetActive(false);
			panelcharacter.SetActive(false);

			// Sets the background to opaque white while the mask covers the screen.
			spbg.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);


			yield return new WaitForSeconds(0.1f);

			// Polls once per frame until both server saves have succeeded.
			while(true){
				if(_setleader){
					RootController.root.tutorialController.ForceTutorialText(200041,OnPlayScenario);
					break;
				}
				yield return null;
			}

			yield return new WaitForSeconds(0.1f);

			TweenAlpha ds = TweenAlpha.Begin(panelmask, 0.4f, 0.0f); ds.from = 1.0f;

			yield return new WaitForSeconds(0.5f);
			panelmask.SetActive(false);
		}

		private void OnPlayScenario(string result)
		{
			// メッセージ終了時のコールバックを消す
			RootController.root.tutorialController.SetOnEndScenarioCallBack(null);

			// The mask fades in and is not hidden again here; it stays up until the screen change.
			panelmask.SetActive(true);
			TweenAlpha zo = TweenAlpha.Begin(panelmask, 0.4f, 1.0f); zo.from = 0.0f;

			// The local phase is set to 200 before the server save of the same step;
			// ToScreenDownload changes screens only if that save succeeds.
			RootController.root.tutorialController.SetPhase(200);
			RootController.root.networkController.SaveTutorialStep(200, ToScreenDownload,true);

		}

		private void ToScreenDownload(string result){
			if (result.Equals("rc_normal") == false) {
				Debug.Log("ToScreenDownload:" + result);
				return;
			}
			RootController.root.screenController.SetScreen(SCREEN_ID.DOWNLOAD_SCREEN);

		}

        private void UpdateCharacterListPoint(int index)
        {
			//カラーでリストに表示しているアイコンを変化させる処理
            for (int i = 0; i < characterNum; i++)
            {
                // The selected dot uses the page01 sprite and all others page02; MakePixelPerfect
                // resizes each to its new sprite.
                if (i == index)
                {
                    spriteCharacterPointList[i].spriteName = "mypage_banner_page01";
                    spriteCharacterPointList[i].MakePixelPerfect();
                }
                else
                {
					spriteCharacterPointList[i].spriteName = "mypage_banner_page02";
					spriteCharacterPointList[i].MakePixelPerfect();
                }
            }
        }

		private void SetViewParts(bool isview)
		{
			// Shows or hides every object in viewparts; StartAnimation hides them before the
			// animation.
			for (int i = 0; i < viewparts.Length; i++)
			{
				viewparts[i].SetActive(isview);
			}
		}

	}
}
