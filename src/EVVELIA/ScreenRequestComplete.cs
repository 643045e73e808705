/*
 * Plays the reward sequence after a request is delivered, using the reward and pre-delivery values
 * that ScreenRequestDetail stored in dd_DataCommon. CreateScreen draws the title, character and
 * reward numbers, and sets the header coin and friendship-point displays back by the reward so
 * they can count up again. _playstatus drives the flow: 0 while building, 1 after the screen
 * opens, 2 while the panel slides in, 3 waiting for a tap, 4 while reward effects fly, and 99 when
 * a tap leaves for the request list. The coin effect's callback chains to the exp or fp effect and
 * then to SetFinish, while Update animates the counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using staticdata;
using LitJson;

namespace EVVELIA{
    // ① クラス宣言
	public class ScreenRequestComplete : ScreenBase {

        // ② メンバ宣言
        public GameObject _goGetBg;
        public GameObject _goLevelUpIcon;
        public UISprite _sptitlebg;
        public UISprite _sptitleicon;
        public UILabel _labelStage;
        public UITextureWithAlpha _textureChara;
        public UITextureWithAlpha _textureCharaShadow;
        public UILabel _labelCharaMessage;
        public dd_Number _numCoin;
        public dd_Number _numExp;

        public GameObject _gonext;
        public UISprite _sprewardicon1;
        public UISprite _sprewardicon2;

        /// <summary>
        /// These are Time.time start stamps for each counter animation. -1 marks a counter as
        /// inactive, and Update runs a counter only while its stamp is above zero.
        /// </summary>
        private float _timecoin = -1f;
        private float _timemscoin = -1f;
        private float _timeexp = -1f;
        private float _timefp = -1f;
        private float _timemsfp = -1f;

        private Color _COLOR_COIN = new Color(1f, 1f, 0.3f, 0.3f);
        private Color _COLOR_EXP = new Color(0.5f, 1f, 0.5f, 0.3f);
        private Color _COLOR_FP = new Color(0.5f, 1f, 0.5f, 0.3f);

        private int _playstatus;
	
        // Use this for initialization
        public override void CreateScreen()
        {
            _labelStage.text = dd_DataCommon.root.requesttitle;

            // Type 1 selects the item header sprites. Any other value selects the weapon ones.
            bool flag = (dd_DataCommon.root.requesttype == 1) ? true : false;
            _sptitlebg.spriteName = flag ? "mypage_item_index_sitaji" : "mypage_weapon_index_sitaji";
            _sptitleicon.spriteName = flag ? "mypage_icon_item" : "mypage_icon_weapon";

            int charaid = dd_DataCommon.root.requestcharaid;
            staticdata.chara chara = dd_DataPool.root.GetSDCharaData(charaid);
            if (chara != null)
            {
                ScreenController.SetCharaTexture(_textureChara, _textureCharaShadow, chara.gra_id, null);
            }

            _labelCharaMessage.text = dd_DataCommon.root.requestresultmessage;
            
            int gold = dd_DataCommon.root.requestrewardgold;
            _numCoin.UpdateNumber(gold.ToString(), dd_Number.NumberColor.WHITE, false);
            _numCoin.UpdateDepth(35);

            int exp = dd_DataCommon.root.requestrewardexp;
            int fp = dd_DataCommon.root.requestrewardfp;

            // The second reward slot follows the same rule as the list row: exp if positive, else
            // fp if positive, else hidden.
            if (exp > 0)
            {
                _sprewardicon2.spriteName = "icon_exp_pl";
                _numExp.UpdateNumber(exp.ToString(), dd_Number.NumberColor.WHITE, false);
                _numExp.UpdateDepth(36);
            }
            else if (fp > 0)
            {
                _sprewardicon2.spriteName = "icon_friendpoint";
                _numExp.UpdateNumber(fp.ToString(), dd_Number.NumberColor.WHITE, false);
                _numExp.UpdateDepth(36);

                RootController.root.screenController.SetFpPanel();

                // Automatic orb updates are stopped before the friendship-point display is set
                // back by the reward. They stay off until the tap handled in state 99.
                RootController.root.mainStatus.isUpdateOrb = false;
                RootController.root.mainStatus.SetFp(DATAPOOL.root.pc.friendship_point - (int)dd_DataCommon.root.requestrewardfp);
            }
            else
            {
                _sprewardicon2.gameObject.SetActive(false);
                _numExp.UpdateNumber(string.Empty, dd_Number.NumberColor.BASECOLOR, false);
            }

            _goLevelUpIcon.SetActive(false);
            // The level display starts from the exp stored before delivery. OnMoveExpEffect later
            // animates from that value to the current exp.
            RootController.root.mainStatus.UpdateLevel(dd_DataCommon.root.beforerequestexp);

            // The header shows the pre-reward coin total. For example, 5000 coins after a 300
            // reward shows 4700, and Update later counts it back up to 5000.
            RootController.root.mainStatus.isUpdateCoin = false;
            RootController.root.mainStatus.SetCoin(DATAPOOL.root.pc.coin - gold);

            // The reward panel starts 360 units below centre, and OpenResult slides it up to zero.
            _goGetBg.transform.localPosition = new Vector3(0f, -360f, 0f);

            _playstatus = 0;
            // Clears the network mask that ScreenRequestDetail raised before sending the order.
            RootController.root.networkController.SetNetworkMask(false);

            base.CreateScreen();
        }

        public override void OnFinishScreen()
        {
            base.OnFinishScreen();
            RootController.root.soundController.PlayJINGLE(DefConst.JINGLE.TREASURE_GET);
            RootController.root.effectController.OnFinishFadeInFlashScreen();

            _playstatus = 1;
            // Started by name so that ButtonClicked can stop it by name if the player taps during
            // the wait.
            StartCoroutine("OpenSequence");
        }

        IEnumerator OpenSequence()
        {
            // The panel opens on its own after one second, unless a tap in state 1 opens it first.
            yield return new WaitForSeconds(1.0f);
            OpenResult();
        }

        void OpenResult()
        {
            _playstatus = 2;
            // Slides the panel to the origin over 0.5 seconds. OnOpenResult runs when the tween
            // finishes and enables the tap to continue.
            TweenPosition tp = TweenPosition.Begin(_goGetBg, 0.5f, Vector3.zero);
            tp.method = UITweener.Method.EaseOut;
            EventDelegate.Set(tp.onFinished, OnOpenResult);
        }

        void OnOpenResult()
        {
            _playstatus = 3;
            _gonext.SetActive(true);
    }

        /// <summary>
        /// Linear interpolation from valueS toward valueT by the elapsed fraction of the time
        /// window, clamped at 1 and truncated to int. For example, going from 300 to 0 over 0.5 s,
        /// 0.25 s in gives per 0.5 and returns 150.
        /// </summary>
        int CountDown(int valueS, int valueT, float timestart, float timeend)
        {
            float fvalueS = valueS;
            float fvalueT = valueT;

            float timepoint = Time.time;
            float per = (timepoint - timestart) / (timeend - timestart);
            if(per > 1.0f)
            {
                per = 1.0f;
            }

            float value = fvalueS + (fvalueT - fvalueS) * per;
            return (int)value;
        }

        void Update()
        {
            // The reward coin number falls from the reward to 0 over half a second, then the
            // counter switches itself off.
            if(_timecoin > 0)
            {
                int cnt = CountDown((int)dd_DataCommon.root.requestrewardgold, 0, _timecoin, _timecoin + 0.5f);
                _numCoin.UpdateNumber(cnt.ToString(), dd_Number.NumberColor.WHITE, false);
                _numCoin.UpdateDepth(35);

                if (cnt <= 0)
                {
                    _timecoin = -1;
                }
            }

            if(_timemscoin > 0)
            {
                // The header coin rises from (coin minus reward) to the current coin. When it gets
                // there, automatic coin updates are turned back on.
                int cnt = CountDown(DATAPOOL.root.pc.coin - (int)dd_DataCommon.root.requestrewardgold, DATAPOOL.root.pc.coin, _timemscoin, _timemscoin + 0.5f);
                RootController.root.mainStatus.SetCoin(cnt);
                if (cnt >= DATAPOOL.root.pc.coin)
                {
                    _timemscoin = -1;
                    RootController.root.mainStatus.isUpdateCoin = true;
                }
            }

            if(_timeexp > 0)
            {
                // Both the exp and the fp counters write to _numExp. OnMoveGoldEffect starts only
                // one of them.
                int cnt = CountDown((int)dd_DataCommon.root.requestrewardexp, 0, _timeexp, _timeexp + 0.5f);
                _numExp.UpdateNumber(cnt.ToString(), dd_Number.NumberColor.WHITE, false);
                _numExp.UpdateDepth(35);

                if (cnt <= 0)
                {
                    _timeexp = -1;
                }
            }

            if(_timefp > 0)
            {
                int cnt = CountDown((int)dd_DataCommon.root.requestrewardfp, 0, _timefp, _timefp + 0.5f);
                _numExp.UpdateNumber(cnt.ToString(), dd_Number.NumberColor.WHITE, false);
                _numExp.UpdateDepth(35);

                if (cnt <= 0)
                {
                    _timefp = -1;
                }
            }

            if (_timemsfp > 0)
            {
                // The header friendship points rise to the current total. Unlike the coin counter,
                // this leaves isUpdateOrb off; it is turned back on in state 99.
                int cnt = CountDown(DATAPOOL.root.pc.friendship_point - (int)dd_DataCommon.root.requestrewardfp, DATAPOOL.root.pc.friendship_point, _timemsfp, _timemsfp + 0.5f);
                RootController.root.mainStatus.SetFp(cnt);
                if (cnt >= DATAPOOL.root.pc.friendship_point)
                {
                    _timemsfp = -1;
                }
            }
            return;
        }

        public void ButtonClicked(string btnname)
        {
            switch (btnname)
            {
                // Back does nothing on this screen. Every other name is handled according to
                // _playstatus.
                case "Button_Back":
                    break;
                default:
                    switch (_playstatus)
                    {
                        case 0:
                            break;
                        case 1:
                            // A tap during the one-second wait skips the wait: the coroutine is
                            // stopped and the panel opens now.
                            RootController.root.soundController.PlaySE(DefConst.SE.DECIDE_BUTTON);
                            StopCoroutine("OpenSequence");
                            OpenResult();
                            break;
                        case 2:
                            break;
                        case 3:
                            // Starts the coin counter and the coin effect flying from the coin
                            // icon to the header. Taps in state 4 are ignored until SetFinish
                            // runs.
                            _playstatus = 4;
                            _gonext.SetActive(false);
                            _timecoin = Time.time;
                            RootController.root.effectController.SetMoveBallEffect(_sprewardicon1.gameObject.transform.position, RootController.root.mainStatus.GetGoldWorldPosition(), "coin", true, OnMoveGoldEffect);
                            break;
                        // Re-enables header coin and friendship-point updates in case the count-up
                        // never finished before leaving.
                        case 99:
                            {
                                RootController.root.mainStatus.isUpdateCoin = true;
                                RootController.root.mainStatus.isUpdateOrb = true;
                                RootController.root.soundController.PlaySE(DefConst.SE.DECIDE_BUTTON);
                                RootController.root.screenController.SetScreen(SCREEN_ID.REQUESTLIST_SCREEN);
                            }
                            break;
                    }
                    break;
            } //end switch(btnname)

            
        }

        /// <summary>
        /// Runs when the coin effect lands. It starts the header coin count-up, then the exp effect
        /// if exp is above 0, else the fp effect if fp is above 0, else finishes.
        /// </summary>
        private void OnMoveGoldEffect(string result)
        {
            _timemscoin = Time.time;

            int exp = (int)dd_DataCommon.root.requestrewardexp;
            int fp = (int)dd_DataCommon.root.requestrewardfp;

            if (exp > 0)
            {
                _timeexp = Time.time;
                RootController.root.effectController.SetMoveBallEffect(_sprewardicon2.gameObject.transform.position, RootController.root.mainStatus.GetExpWorldPosition(), "exp", false, OnMoveExpEffect);
            }
            else if (fp > 0)
            {
                _timefp = Time.time;
                RootController.root.effectController.SetMoveBallEffect(_sprewardicon2.gameObject.transform.position, RootController.root.mainStatus.GetFpWorldPosition(), "fp", false, OnMoveFpEffect);
            }
            else
            {
                SetFinish();
            }
        }

        private void OnMoveExpEffect(string result)
        {
            // Both values are exp totals. The level-up animation runs only if exp rose, and
            // SetFinish then waits for its UpdateExpFinish result.
            int beforelevel = dd_DataCommon.root.beforerequestexp;
            int afterlevel = DATAPOOL.root.pc.exp;
            if (beforelevel < afterlevel)
            {
                RootController.root.mainStatus.UpdateExp(afterlevel, beforelevel, OnPlayerLevelUpListener);
            }
            else
            {
                SetFinish();
            }
        }

        private void OnPlayerLevelUpListener(string result)
        {
            if (result == "UpdateExpFinish")
            {
                SetFinish();
            }
        }


        private void OnMoveFpEffect(string result)
        {
            // The header friendship-point count-up starts as the fp effect lands, and the sequence
            // finishes right away.
            _timemsfp = Time.time;
            SetFinish();
        }

        /// <summary>
        /// With state 99, the next tap turns header updates back on and returns to the request
        /// list.
        /// </summary>
        private void SetFinish()
        {
            _playstatus = 99;
            _gonext.SetActive(true);
        }
    }
}
