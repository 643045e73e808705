/*
 * Debug screen for previewing the animation effects that AnimationEffectManager lists. L and R
 * cycle through the effect names, P and M change the display scale, and every other button plays
 * the selected effect at the marker position. CreateScreen must run first, because it fetches the
 * manager and the name list that every other method indexes. Back resets the town selection and
 * returns to the town top screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EVVELIA;
using DD;

namespace EVVELIA
{
    public class DebugEffectScreen : ScreenBase
    {
        public GameObject _effectposition;
        public UILabel _labelrate;
        public UILabel _labeleffect;

        private AnimationEffectManager _animEffectManager;
        /// <summary>
        /// The starting scale is 2. The label shows it truncated to an int, for example "x2".
        /// </summary>
        private float _viewrate = 2f;
        private List<string> _effectlist;
        private int _index = 0;

        public override void CreateScreen()
        {
            _animEffectManager = gameObject.GetComponent<AnimationEffectManager>();
            _effectlist = _animEffectManager.GetPrefabList();
            // Index 0 is read directly, so the manager must return at least one prefab name.
            _labeleffect.text = _effectlist[_index];
            base.CreateScreen();
        }

        private void UpdateEffect()
        {
            string effectname = _effectlist[_index];
            Debug.Log("effectname:" + effectname);

            // The returned animation is configured after it is spawned. It is set to a white
            // color, the current scale, a finish callback, self-destruction and the arena screen's
            // shared effect speed.
            UI2DSpriteAnimation uia = _animEffectManager.SetAnimationEffect(effectname, _effectposition.transform, true);
            uia._color = new Color(1f, 1f, 1f);
            uia._size = _viewrate;
            // AttackVisualDone is empty, so a finished shot triggers nothing further on this
            // screen.
            uia._singleShotDidFinished = AttackVisualDone;
            uia._autoDestroy = true;
            uia._speed = DD.ArenaScreen._EffectSpeed;
        }

        private void AttackVisualDone()
        {
        }

        public void ButtonClicked(string btnname)
        {
            switch (btnname)
            {
                case "Button_Back":
                    // The town selection is set to 21 before the screen stack is cleared, so the
                    // town top screen reads that index.
                    dd_DataCommon.root._selectTownIndex = 21;
                    RootController.root.screenController.PopScreenAll();
                    RootController.root.screenController.SetScreen(SCREEN_ID.TOWN_TOP_SCREEN);
                    break;
                case "Button_P":
                    // Scale has no upper bound, while M clamps it at 1. Starting at 2, M gives 1,
                    // and a second M leaves it at 1.
                    _viewrate = _viewrate + 1f;
                    _labelrate.text = "x" + (int)_viewrate;
                    break;
                case "Button_M":
                    _viewrate = _viewrate - 1f;
                    if (_viewrate < 1f)
                    {
                        _viewrate = 1f;
                    }
                    _labelrate.text = "x" + (int)_viewrate;
                    break;
                case "Button_R":
                    // The index wraps around. With 5 effects, R from index 4 gives 0, and L from
                    // index 0 gives 4.
                    _index++;
                    if (_index >= _effectlist.Count)
                    {
                        _index = 0;
                    }
                    _labeleffect.text = _effectlist[_index];
                    break;
                case "Button_L":
                    _index--;
                    if (_index < 0)
                    {
                        _index = _effectlist.Count - 1;
                    }
                    _labeleffect.text = _effectlist[_index];
                    break;
                // Any button name not listed above plays the currently selected effect.
                default://エフェクト表示
                    UpdateEffect();
                    break;
            }
        }
    }
}
