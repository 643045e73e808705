/*
 * Shows the player's HP as a bar, a coloured fill, a trailing red gauge and two numbers. The
 * currentHP and maxHP setters only store values and raise _isDirty; Update then calls UpdateNum,
 * which redraws everything and starts the red gauge at the previous HP ratio. Over later frames
 * the red fill slides down to the current ratio, so recent damage stays visible for a moment.
 * Awake and ForceUpdateHP redraw with the red fill set straight to the current ratio.
 */
using UnityEngine;
using DDBattle;
using staticdata;

namespace DD {
public class PlayerBottomInfo : MonoBehaviour {
		public UISlider hpBar;
		public UISprite _spriteHP;
		public UISprite _spriteHpRed;
		public GameObject _goHpRedAppeal;
		public GameObject _goHpRedAppealBG;
        public dd_Number hpNum;
        public dd_Number hpDenom;
        private bool _isDirty = false;

        //* 表示用の値（Setterで常に確認）
        private int _hpCurrent = 64800;
        private int _hpLast = 64800;
        private int _hpCurrentMax = 94800;


		private float _time = 0;
		private int _updateCount = 0;
		private bool _updateRedGauge = false;
		//* 表示に利用する値

        public int currentHP {
            // Negative values are clamped to 0. _hpLast takes the value shown before this change,
            // so two sets in one frame make the red gauge start from the middle value.
            set {
                if (_hpCurrent != value) {
                    var tmpValue = value;
                    if(tmpValue < 0){
                        tmpValue = 0;
                    }
					_hpLast = _hpCurrent;
                    _hpCurrent = tmpValue;
                    _isDirty = true;
                }
            }
        }
        public int maxHP {
            set {
                if (_hpCurrentMax != value) {
                    _hpCurrentMax = value;
                    _isDirty = true;
                }
            }
        }

        private void UpdateNum(bool force) {
          //* HPバーの更新
          float value = (float)_hpCurrent / (float)_hpCurrentMax;
          // Keeps a sliver of bar while any HP remains: 1000 of 94800 gives 0.0105, which is
          // raised to 0.025. The red gauge uses the raw ratios.
          if(_hpCurrent > 0 && value < 0.025f){
              value = 0.025f;//*最小ゲージ保証
          }
          hpBar.value = value;
          
		  if(_spriteHP !=null){
			  // Above half, both warning objects are off. Above a quarter, only _goHpRedAppeal
			  // shows. At a quarter or below, both show. Each band gives the bar its own colour.
			  if(value > 0.5f){
				_goHpRedAppeal.SetActive(false);
				_goHpRedAppealBG.SetActive(false);
					_spriteHP.color = new Color(((float)190/(float)255),((float)255/(float)255),(float)(14/(float)255));
				}
				else if(value > 0.25f){
					_goHpRedAppeal.SetActive(true);
				_goHpRedAppealBG.SetActive(false);
					_spriteHP.color = new Color(((float)255/(float)255),((float)211/(float)255),(float)(28/(float)255));
				}else{
					_goHpRedAppeal.SetActive(true);
					_goHpRedAppealBG.SetActive(true);
					_spriteHP.color = new Color(((float)242/(float)255),((float)(2/(float)255)),(float)(0/(float)255));
				}
			}

          //赤ゲージの更新
          if (force) {
            _spriteHpRed.fillAmount = value;
          } else {
            float value2 = (float)_hpLast / (float)_hpCurrentMax;
            _spriteHpRed.fillAmount = value2;
			_updateRedGauge = true;
			_time = 0;
			_updateCount = 0;
          }
          
          //数値の更新
          hpNum.UpdateNumber(_hpCurrent.ToString(),dd_Number.NumberColor.WHITE,false);
          hpDenom.UpdateNumber(_hpCurrentMax.ToString(),dd_Number.NumberColor.HP_GRAY,false);
          _isDirty = false;
        }

        void Awake() {
            UpdateNum(true);
        }
        void Update() {
            if (_isDirty) {
                UpdateNum(false);
            }
			/* 赤ゲージ変動処理 */
			if ( _updateRedGauge ){
				_time += Time.deltaTime;

				// After a delay of 0.3 / _EffectSpeed seconds, each frame lowers the red fill by a
				// further 0.01 * _EffectSpeed, so going from 0.8 to 0.5 at speed 1 takes 30
				// frames. If HP rose, last is already below current, so the fill jumps to current
				// and stops at once.
				if ( _time > (0.3f / ArenaScreen._EffectSpeed) ) {
					_updateCount++;
					float decrement = 0.01f * ArenaScreen._EffectSpeed;
					float current = (float)_hpCurrent / (float)_hpCurrentMax;
					float last = (float)_hpLast / (float)_hpCurrentMax;
					float value2 = 0;
					if ( last - decrement * _updateCount >= current ) {
						value2 = last - decrement * _updateCount;
					} else {
						value2 = current;
						_updateRedGauge = false;
					}
					_spriteHpRed.fillAmount = value2;
				}
			}
        }

        public void ForceUpdateHP(){
            UpdateNum(true);
        }

		public int GetTutorialHPNow() {
			return _hpCurrent;
		}

		public int GetTutorialHPMax() {
			return _hpCurrentMax;
		}
}
}
