/*
 * Plays the cut-in shown when a character uses its skill, then hands control back through a
 * callback. StartInvoke fills the labels and standing picture, fades the back panels in from
 * black, slides or fades in the character and message panel, and starts WaitTiming. After one
 * second WaitTiming runs the exit animation, and when the panels are black again the object
 * deactivates and invokes the stored callback. When a bonus is set, ParamUp overlays a stat-up
 * effect. Every duration is divided by _playrate.
 */
using UnityEngine;
using System.Collections;
using DDBattle;

namespace DD
{
    public class SkillInvokeAction : MonoBehaviour
    {
        public UI2DSprite backpanel1;
        public UI2DSprite backpanel2;
        public UITextureWithAlpha standupChar;
        public UI2DSprite msgPanel;
        public UIWidget standupCharScaler;
        public UILabel msgLabel;
        public UILabel nameLabel;

        public GameObject _goEffectParent;
        public UILabel labelPlayerName;  // プレイヤー名　ランダム対戦の時に相手の名前を表示
        public bool isRival;

        SkillInvokeActionDone siad;

        AnimationEffectManager _animEffectManager;
        DDBattle.BattleActor.BONUS_TYPE _bonus;

        /// <summary>
        /// Time divisor: 1 for normal speed and 2 for speed-up, so a 0.4 second tween lasts 0.2
        /// seconds.
        /// </summary>
        private float _playrate = 1;
        public void StartInvoke(DDBattle.BattleCharacterParam bcp, Texture[] textureL, SkillInvokeActionDone siad, AnimationEffectManager animEffectManager = null, DDBattle.BattleActor.BONUS_TYPE bonus = DDBattle.BattleActor.BONUS_TYPE.NORMAL,bool speedup = false)
        {
            this.siad = siad;
            // The object must be active before StartCoroutine runs, because Unity cannot start
            // coroutines on an inactive GameObject.
            gameObject.SetActive(true);

            var sdchara = EVVELIA.dd_DataPool.root.GetSDCharaData(bcp.charData.char_id);

            _animEffectManager = animEffectManager;
            _bonus = bonus;

            // textureL supplies the picture at index 0 and its alpha mask at index 1.
            standupChar.mainTexture = textureL[0];
            standupChar.maskTexture = textureL[1];

            var sdSkillFix = EVVELIA.dd_DataPool.root.GetSDSkillFixData(sdchara.a_skill);
            msgLabel.text = sdSkillFix.skillname;
            if (nameLabel != null)
            {
                nameLabel.text = sdchara.name[0];
            }

            bool old_label = (labelPlayerName != null) ? true : false;
            if (old_label)
            {
                if (isRival == false)
                {
                    labelPlayerName.text = DATAPOOL.root.pc.name;
                }
                else
                {
                    labelPlayerName.text = DataArena.root._selectRival.name;
                }
            }

            bool isSkillSpeedUp = false;
            // The arena speed-up setting is consulted only when a player-name label is assigned;
            // the speedup argument turns speed-up on either way.
            if ((old_label && DataArena.root._speedup) || speedup)
            {
                _playrate = 2.0f;
                isSkillSpeedUp = true;
            }
            else
            {
                _playrate = 1.0f;
            }


            TweenColor.Begin(backpanel1.gameObject, 0.0f, Color.black);
            TweenColor.Begin(backpanel2.gameObject, 0.0f, Color.black);
            TweenColor.Begin(backpanel1.gameObject, 0.4f / _playrate, Color.white);
            TweenColor.Begin(backpanel2.gameObject, 0.4f / _playrate, Color.white);


            // Resets the scaler, which a previous run's exit tween enlarged to 4.
            TweenScale.Begin(standupCharScaler.gameObject, 0.0f, Vector3.one * 1.5f);
            TweenScale.Begin(standupChar.gameObject, 0.0f, Vector3.one);

            TweenAlpha.Begin(standupChar.gameObject, 0.0f, 1.0f);
            //alpha

            if (isSkillSpeedUp)
            {
                // Speed-up mode fades the picture in where it stands instead of sliding it, and
                // shows the message panel at its final x of -32 with a fade.
                TweenAlpha.Begin(standupChar.gameObject, 0.0f, 0.0f);
                var ta = TweenAlpha.Begin(standupChar.gameObject, 0.3f / _playrate, 1.0f);
                VGEventDelegate.Set(ta.onFinished, () =>
                {
                    if (_bonus != DDBattle.BattleActor.BONUS_TYPE.NORMAL)
                    {
                        StartCoroutine("ParamUp");
                    }
                });
                TweenPosition.Begin(msgPanel.gameObject, 0.0f, new Vector3(-32, msgPanel.transform.localPosition.y));
                var ta2 = TweenAlpha.Begin(msgPanel.gameObject, 0.3f / _playrate, 1.0f);
                ta2.from = 0.0f;
            }
            else
            {
                // Normal mode starts the picture one picture width beyond x = 320 and eases it to
                // x = 0 over 0.3 seconds; the bonus effect starts when it arrives.
                TweenPosition.Begin(standupChar.gameObject, 0.0f, new Vector3(320 + standupChar.width, standupChar.transform.localPosition.y));
                var tp = TweenPosition.Begin(standupChar.gameObject, 0.3f / _playrate, new Vector3(0, standupChar.transform.localPosition.y));
                tp.method = UITweener.Method.EaseOut;
                VGEventDelegate.Set(tp.onFinished, () =>
                {
                    if (_bonus != DDBattle.BattleActor.BONUS_TYPE.NORMAL)
                    {
                        StartCoroutine("ParamUp");
                    }
                });

                msgPanel.alpha = 1.0f;
                TweenPosition.Begin(msgPanel.gameObject, 0.0f, new Vector3(-700, msgPanel.transform.localPosition.y));
                TweenPosition.Begin(msgPanel.gameObject, 0.3f / _playrate, new Vector3(-32, msgPanel.transform.localPosition.y)).method = UITweener.Method.EaseOut;

                standupChar.alpha = 1.0f;
            }

            StartCoroutine("WaitTiming");
        }

        IEnumerator ParamUp()
        {
            // ATK_UP gets its own effect key; every other non-normal bonus uses the second key.
            string effectKey = (_bonus == DDBattle.BattleActor.BONUS_TYPE.ATK_UP) ? "e_state_025" : "e_state_008";

            var ui2ssa = _animEffectManager.SetAnimationEffect(effectKey, _goEffectParent.transform, true);
            ui2ssa._color = new Color(1, 1, 1, 1);
            ui2ssa._size = 4;
            ui2ssa._speed = _playrate;
            ui2ssa._depth = 40;

            // The effect is removed after one second divided by _playrate, which is 0.5 seconds in
            // speed-up mode.
            yield return new WaitForSeconds(1.0f/_playrate);
            Destroy(ui2ssa.gameObject);
        }

        IEnumerator WaitTiming()
        {
            // Holds the cut-in on screen for one second (0.5 seconds in speed-up mode) before the
            // exit begins.
            yield return new WaitForSeconds(1.0f/_playrate);

            TweenScale.Begin(standupCharScaler.gameObject, 0.25f / _playrate, new Vector3(4, 4, 1));

            TweenAlpha.Begin(standupChar.gameObject, 0.2f / _playrate, 0.0f);
            TweenAlpha.Begin(msgPanel.gameObject, 0.2f / _playrate, 0.0f);

            TweenColor.Begin(backpanel1.gameObject, 0.4f / _playrate, Color.black);
            var tc = TweenColor.Begin(backpanel2.gameObject, 0.4f / _playrate, Color.black);
            // Only the second panel's tween reports completion; both panels use the same duration,
            // so they finish together.
            VGEventDelegate.Set(tc.onFinished, () =>
            {
                gameObject.SetActive(false);
                siad.Invoke();
            });
        }
    }
}
