/*
 * Runs a ten-slot character deck, shown either at rest in two rows (FixedXPos) or on a spinning
 * wheel (SwipePos). SetDeck instantiates the slots, and StartSwipeControle or StartBerserkControle
 * tweens them onto the wheel. FixedUpdate then acts on state: the pointer's angular motion around
 * the widget centre turns the wheel and builds currentPower, and berserk mode also spawns fires,
 * triggers attacks through the single-attack callback and drains the berserk gauge. TO_STOP
 * settles the wheel, recomputes deckStartIndex, tweens the slots back to rows and finally returns
 * to STOP and calls the done callback with currentPower. The static berserk fields are shared by
 * all instances.
 */
using UnityEngine;
using DDBattle;
using System.Linq;
using System;
using System.Collections.Generic;
using staticdata;

namespace DD {
public class PlayerRoll : MonoBehaviour {
		private const int CARD_WIDTH = 128;		//* 100 px + 28px for 3D space;
		private const int CARD_HEIGHT = 200;	//* 128*1.(6) -> 3:5
		private const int DECK_LENGTH = 10;		//* number of cards in a deck
		/// <summary>
		/// Cards per row in the resting two-row layout; FixedXPos uses it for the row width.
		/// </summary>
		private const int DECK_HALF_LENGTH = 5;
		/// <summary>
		/// Upper bound for berserkPower.power, which otherwise shows 0.3 times currentPower.
		/// </summary>
		private const float MaxBerserkSize = 6.0f;

		private const float toSwipeTweenTime = 0.2f;
		private const float tweenTime = 0.3f;
		/// <summary>
		/// Compared with a squared distance in WidgetTappedPos units (x/320, y/200). Its square
		/// root is about 0.0245, roughly 7.8 local units of horizontal drag before a swipe begins.
		/// </summary>
		private const float magDetectSwipeDistance = 0.0006f;
		/// <summary>
		/// Power step between power-triggered berserk attacks after the first one, which instead
		/// needs power above 1.5.
		/// </summary>
		public static float _berserkAttackPowerInterbal = 1f;
		public static int _berserkPowerAttackCount = 0;
		/// <summary>
		/// Elapsed berserk time between time-triggered attacks.
		/// </summary>
		public static float _berserkAttackTimeInterbal = 0.2f;
		public static int _berserkTimeAttackCount = 0;
		/// <summary>
		/// When true, the berserk countdown and time attacks wait until at least one power attack
		/// has fired.
		/// </summary>
		public static bool _berserkAttackTimingOneAttack = true;
		/// <summary>
		/// GetBerserkTimeMax overwrites this with 1.2 on every call, so its initial value matters
		/// only for the initializer of _berserkTime.
		/// </summary>
		public static float _BERSERK_TIME = 0.8f;
		public static float _berserkTime = _BERSERK_TIME;
		public static float _berserkDamageBuff = 0.4f;
		/// <summary>
		/// Reset to 0 while waiting for a berserk swipe.
		/// </summary>
		public static int _berserkDamageAll = 0;
		/* セットアップで与える情報 */
		public GameObject playerCharPrefab;
        public BattleScript battleController;
		public PlayerBottomInfo playerInfo;
		/// <summary>
		/// Indexed in creation order, so deckScript[i] holds slot index i. depthControlePanels runs
		/// parallel to it.
		/// </summary>
		protected PlayerSlotChar[] deckScript;
        private UIPanel[] depthControlePanels;
        private DDBattle.BattleDeckParam deckParam;

		/* ビジュアル情報 */
		//* 3Doffsetなどはコードに記入
		public BerserkMain _berserkMain;//* 最初のスキルを表示する場所
		public Transform berserkButton; //* バーサークボタン
        public BerserkPower berserkPower; //* バーサーク時の特殊パワー表示
        public GameObject berserkFirePrefab; //* バーサーク時キャラから出る火の玉先生		
        public GameObject berserkGoddiesPrefab;//* バーサーク時もらえるグッディーオブジェクト先生 //* 右ペインの後ろに置いておく
        public GoodiesStack goodiesStack; //* グッディースタック先生
		public GameObject _goCharaCneterPanel;

		/// <summary>
		/// Wheel rotation in units where 3600 equals one slot step; UpdateRoll keeps it in [0,
		/// 36000).
		/// </summary>
		protected int currentAngle = 0;
		/// <summary>
		/// Units added to currentAngle per UpdateRoll call; the sign gives the direction.
		/// </summary>
		private int speed = 0;
		private int scrollLimit;

		private int focusSlotIndex;
		/// <summary>
		/// Slot index placed at the layout origin. Layouts use slot index minus this value, and it
		/// is recomputed when the wheel stops.
		/// </summary>
		private int deckStartIndex;
		/// <summary>
		/// Fire effects spawned during one berserk swipe, at most five, released when the wheel
		/// settles.
		/// </summary>
		private List<BerserkFire> berserks;
		protected bool isArena = false;
		public bool isAreaEnemy = false;
		/// <summary>
		/// Accumulates speed during an arena spin; TO_STOP is entered once it passes plus or minus
		/// 18000, which is five slot steps.
		/// </summary>
		private int arenaAngle = 0;
        public DDBattle.BattleDeckParam playerDeck {
          get {return deckParam;}
        }

		/// <summary>
		/// Set by SetupWheelParamWithServerData from server values in thousandths, or from fixed
		/// defaults.
		/// </summary>
		public float chargePower;
		public float pendulumSpeed;
		public float rollerRate;
		public float roundPerSeconds;
		public float timerLength;
		
        /// <summary>
        /// Grows by chargePower per full turn dragged and is passed to the done callback.
        /// </summary>
        public float currentPower;
		public float currentrps;
		public float restTime;

		private bool isBerserkMode;
		private SwipeRollDone swipeDoneCallback;
		/// <summary>
		/// Divides tween durations and scales the auto spin speed; SetReadyToSwipe resets it.
		/// </summary>
		private float _EffectSpeed = 1f;

		/* バーサークゲージ */
		public int BerserkGaugeValue{
			get{
				return (int)(_berserkMain.GetGauge() * 10000);
			}
			set{
				_berserkMain.SetGauge((float)value / 10000);
				_berserkMain.UpdateGauge();
			}
		}

		/* PURGE ALL SLOTS */
        public void PurgeSlot() {
            if (deckScript != null) {
                foreach (PlayerSlotChar slot in deckScript) {
                    Destroy(slot.gameObject);
                }
            }
            depthControlePanels = null;
            deckScript = null;
        }
		
		/// <summary>
		/// Resting layout. Offsets 0 to 4 form the upper row left to right and offsets 5 to 9 the
		/// lower row right to left (5 sits under 4, 9 under 0), which closes a loop. Offsets are
		/// first wrapped into [0, 10), so slot index minus deckStartIndex may be negative. Rows sit
		/// at y 92 and -92, or at -100 and 100 for an enemy.
		/// </summary>
		protected Vector3 FixedXPos(float anglePos, UIPanel depth) {
			while (anglePos < 0) anglePos += 10.0f;
			anglePos %= 10.0f;

			float xDepth = anglePos;
			float yDepth;
			float rowHeight = 184.0f;
			if ( isAreaEnemy ) {
				yDepth = -100; //* 画面に表示させない
			} else {
				yDepth = rowHeight / 2;
			}

			if (xDepth >= 5.0f) {
				if ( isAreaEnemy ) {
					yDepth += (float)CARD_HEIGHT;
				} else {
					yDepth -= rowHeight;
				}
				xDepth = 10.0f - xDepth - 1.0f;
				depth.alpha = 1.0f;
			} else {
                depth.alpha = 1.0f;
			}
			// x runs from -256 to 256 in steps of 128: offset 0 gives (0 - 0.5) * 640 + 64 = -256,
			// and offset 4 gives 0.3 * 640 + 64 = 256.
			xDepth = ((xDepth / 5.0f) - 0.5f) * CARD_WIDTH * DECK_HALF_LENGTH + CARD_WIDTH / 2.0f;
			return new Vector3(xDepth, yDepth, -yDepth * 0.001f + 1);
		}
		/// <summary>
		/// Wheel layout: one slot step is 36 degrees. Offset 2 sits at the front (cosine 1) with y
		/// 100, z -1 and panel depth 8. Offset 7 is at the back with depth 28 and, outside berserk
		/// and arena, alpha 0.3. x is the sine times 256, and no wrapping is needed because the
		/// trigonometry repeats every ten slots.
		/// </summary>
		protected Vector3 SwipePos(float anglePos, UIPanel depth) {
			float xDepth = (anglePos - 2) * Mathf.PI / 5;
			float amount = Mathf.Cos(xDepth);
			int newDepth = 18 + (int)(-amount * 10);
			depth.depth =  newDepth;
			if (amount < 0) {
				if ( !isBerserkMode && !isArena) {
					depth.alpha = 0.3f;
				}
			} else {
				depth.alpha = 1.0f;
			}
			float ypos = amount * CARD_HEIGHT * 0.5f;
			if ( isAreaEnemy ) {
				ypos *= -1;
			}
			return new Vector3(Mathf.Sin(xDepth) * CARD_WIDTH * 2, ypos, -amount);
		}

		/* EXTERNAL API */
        public void UpdateVisual() {
            playerInfo.currentHP = deckParam.GetHP(0);
            foreach (PlayerSlotChar slot in deckScript) {
                BattleCharacterParam param = deckParam.decks[slot.GetSlotIndex()];
                slot.SetHP(param.GetHP(), param.GetMAXHP());
                slot.WinkSkillCounter(param.GetActiveSkillCount());
            }
        }

		public void DisplayCharaTexture(){
			foreach (PlayerSlotChar slot in deckScript) {
				slot._goCharaMain.SetActive(true);
			}
		}
		

        public void UpdateSkillCountStart() {
            foreach (PlayerSlotChar slot in deckScript) {
                BattleCharacterParam param = deckParam.decks[slot.GetSlotIndex()];
                slot.SetSkillCounter(param.GetActiveSkillCount(),false);
            }
        }
        /// <summary>
        /// Stores deckStartIndex as the selected slot before returning, unlike the playerDeck
        /// getter.
        /// </summary>
        public DDBattle.BattleDeckParam GetDeck() {
			deckParam.SetSelectedSlotIndex(deckStartIndex);
			return deckParam;
		}

		// THIS SHOULD BE STARTUP VALUE
		public void SetDeck(DDBattle.BattleDeckParam deck) {
			// Expects exactly DECK_LENGTH entries. A wrong size is only logged, and later members
			// such as BerserkAttackOne index slots 0 to DECK_LENGTH - 1.
			if (deck.decks.Length != DECK_LENGTH) {
				Debug.LogError("Illegal Deck size :" + deck.decks.Length);
			}
            PurgeSlot();

			deckParam = deck;
			
            deckScript = new PlayerSlotChar[deck.decks.Length];
            depthControlePanels = new UIPanel[deck.decks.Length];
			scrollLimit = deckScript.Length * CARD_WIDTH;
			
            int count = 0;
            foreach (BattleCharacterParam bcp in deck.decks) {
                //* build the deck.
                GameObject newChar = Instantiate(playerCharPrefab) as GameObject;
                newChar.SetActive(true);
                PlayerSlotChar script = newChar.GetComponent<PlayerSlotChar>();
                
                //* 深度をつけてくれるスクリプトをセット
                if(script._uiBerserkPanel == null){
                	depthControlePanels[count] = newChar.GetComponent<UIPanel>();
				}else{
					depthControlePanels[count] = script._uiBerserkPanel;
					script._uiBerserkPanel.gameObject.SetActive(false);
				}
                
                newChar.transform.parent = transform;
                // Placed at offset count, as if deckStartIndex were 0.
                newChar.transform.localPosition = FixedXPos(count, depthControlePanels[count]);
                newChar.transform.localScale = Vector3.one;
                newChar.name = playerCharPrefab.name + "(" + count + ")";
                
                script.SetSlotIndex(count);
                script.SetCharacterParam(bcp,battleController);
                script.startUpSkillCount = bcp.GetActiveSkillCount();
                script.startUpcharId = bcp.charData.char_id;
                script.Initialize();
                deckScript[count] = script;
                //* フェニックス表示用データの削除
                bcp._skillPreemptive = null;

                //バッドステータス無効化情報を見て追加
                staticdata.chara data = EVVELIA.dd_DataPool.root.GetSDCharaData(script.startUpcharId);
				// Copies the character's bad-status resistance type from static data onto the
				// battle parameter.
				bcp._buffResistance = DATAPOOL.root.sd_buffResistance[data.buffResistance].type;

                count++;
            }
			if(_berserkMain != null){
				_berserkMain.SetSkillBuff(deck._berserk);
			}
		}

		/// <summary>
		/// Reads the first battle gauge record and divides each value by 1000, so a stored 1500
		/// becomes 1.5. If any of the data is missing, it logs and uses fixed defaults. Runs at
		/// every swipe or berserk start and also resets restTime.
		/// </summary>
		private void SetupWheelParamWithServerData() {
			/* Data Only */
			if (DATAPOOL.root == null
			 || DATAPOOL.root.sd_battlegauge == null
			 || DATAPOOL.root.sd_battlegauge[0] == null) {
				Debug.LogError("battlegague is null");
                chargePower = 1.0f;
                pendulumSpeed = 3f;
                rollerRate = 2f;
                roundPerSeconds = 4f;
                timerLength = 5.0f;
            } else {
                var specificData = DATAPOOL.root.sd_battlegauge[0];

                chargePower = (float)specificData.charge / 1000.0f;//* / 1000
                pendulumSpeed = (float)specificData.pendulum / 1000.0f;
                rollerRate = (float)specificData.rate / 1000.0f;
                roundPerSeconds = (float)specificData.rps / 1000.0f;
                timerLength = ((float)specificData.timer / 1000.0f );
            }
            restTime = timerLength;
		}

		/// <summary>
		/// Re-enables every slot except those whose parameter object appears in sleepCharaList,
		/// compared by reference. Enabled slots are unshadowed, allowed to attack, scaled back to
		/// full size and have their last attack cleared; sleeping slots keep whatever state they
		/// had.
		/// </summary>
		public void SetReadyForBattle(List<DDBattle.BattleCharacterParam> sleepCharaList = null) {
            foreach (PlayerSlotChar slot in deckScript) {
                bool isSleeping = false;
                if (sleepCharaList != null) {
                    foreach (DDBattle.BattleCharacterParam sleeper in sleepCharaList) {
                        if (slot.GetBCP() == sleeper) {
                            isSleeping = true;
                            break;
                        }
                    }
                    if (isSleeping) continue;
                }
                slot.ShadowOff();
                slot.SetCanAttack(true);
                TweenScale.Begin(slot.gameObject, PlayerRoll.toSwipeTweenTime, Vector3.one);
				slot.GetBCP().SetLastAttackParam(0, null); //* clean
			}
		}
		
		/// <summary>
		/// Shadows all slots, blocks attacks and shrinks them to 90% over toSwipeTweenTime.
		/// </summary>
		public void InputEndAttackMember() {
			float f = 0.9f;
			Vector3 shrink = new Vector3(f, f, f);
			foreach (PlayerSlotChar slot in deckScript) {
				slot.ShadowOn();
				slot.SetCanAttack(false);
				TweenScale.Begin(slot.gameObject, PlayerRoll.toSwipeTweenTime, shrink);
			}
		}
		
        public void BattleEndMember() {
            foreach (PlayerSlotChar slot in deckScript) {
                slot.ShadowOn();
                slot.SetCanAttack(false);
            }
        }

		/// <summary>
		/// Ignored unless state is STOP, and SetDeck must have run first. The pointer counts as
		/// already held, with the start position as reference, so dragging continues once the wheel
		/// tween finishes.
		/// </summary>
		public void StartSwipeControle(SwipeRollDone donecallback, Vector2 screenPos) {
			if (state == Sequence.STOP) {
				mousePressed = true;
				lastMousePos = WidgetTappedPos(screenPos);
				swipeDoneCallback = donecallback;
				SetReadyToSwipe();
				SetupWheelParamWithServerData();
                isBerserkMode = false;
			}
		}
		/// <summary>
		/// Ignored unless state is STOP. Unlike a normal swipe, mousePressed starts false, so
		/// DetectSwipe waits for a new tap on the bottom info or a slot. Each slot with a berserk
		/// panel swaps its SlotZeroOrigin child for that panel, and the stop sequence swaps them
		/// back.
		/// </summary>
		public void StartBerserkControle(SwipeRollDone donecallback, System.Action<int> singleAttack) {
			if (state == Sequence.STOP) {
				berserks = new List<BerserkFire>();
				currentPower = 0.0f;
				berserkPower.Wakeup();
				berserkPower.power = currentPower;
                mousePressed = false;
				swipeDoneCallback = donecallback;
				SetReadyToSwipe();
				SetupWheelParamWithServerData();
                isBerserkMode = true;
                foreach(PlayerSlotChar slot in deckScript){
                    slot.ShadowOff();
                    if(slot._uiBerserkPanel != null){
                    	(slot.gameObject.transform.Find("SlotZeroOrigin")).gameObject.SetActive(false);
                    	slot._uiBerserkPanel.gameObject.SetActive(true);
                    }
                }
                _singleAttack = singleAttack;
			}
		}
		
		private bool mousePressed;
		private Vector2 lastMousePos;
        /// <summary>
        /// FixedUpdate handles STOP, WAIT_FOR_SWIPE_START, SWIPE, AUTO_SWIPE and TO_STOP. The other
        /// values fall to default and just wait, as TO_SWIPE and TO_STOP_FIX do while tweens run.
        /// </summary>
        public enum Sequence {STOP, WAIT_FOR_SWIPE_START, TO_SWIPE, SWIPE, AUTO_SWIPE,WAIT_FOR_BERSERK_BUTTON, TO_STOP, TO_STOP_FIX,INBATTLE,};
		public Sequence state = Sequence.STOP;
		/// <summary>
		/// Tweens every slot to its wheel position relative to deckStartIndex. All tweens share one
		/// duration, so only the first slot's completion picks the next state: AUTO_SWIPE for
		/// arena, WAIT_FOR_SWIPE_START for berserk, otherwise SWIPE.
		/// </summary>
		protected void SetReadyToSwipe(float speed=1.0f) {
			state = Sequence.TO_SWIPE;
			_EffectSpeed = speed;
			for (int slotCount=0; slotCount<deckScript.Length; slotCount++) {
				int count = 0;
				TweenPosition tween = TweenPosition.Begin(deckScript[slotCount].gameObject, toSwipeTweenTime / _EffectSpeed, SwipePos(deckScript[slotCount].GetSlotIndex()-deckStartIndex, depthControlePanels[slotCount]));
				if (slotCount == 0) {
                    VGEventDelegate.Set(tween.onFinished, delegate() {
                        if ( isArena ) {
                            state = Sequence.AUTO_SWIPE;
                        } else if ( isBerserkMode ) {
                            state = Sequence.WAIT_FOR_SWIPE_START;
                        } else {
                            state = Sequence.SWIPE;
                        }
                    }, true);
				}
			}
		}
		
		/// <summary>
		/// Advances the angle by speed, wraps it, and places slot i at wheel offset i +
		/// currentAngle / 3600.
		/// </summary>
		private void UpdateRoll() {
			currentAngle += speed;

			if ( isArena ) {
				arenaAngle += speed;
				// An arena spin ends after exactly 18000 units because the overshoot is subtracted
				// from currentAngle. For example, at speed 1300 arenaAngle reaches 18200 on the
				// 14th step, and currentAngle is pulled back by 200.
				if (arenaAngle > 18000) {
					state = Sequence.TO_STOP;
					int diff = arenaAngle - 18000;
					currentAngle -= diff;
					arenaAngle = 0;
				} else if (arenaAngle < -18000) {
					state = Sequence.TO_STOP;
					int diff = arenaAngle + 18000;
					currentAngle -= diff;
					arenaAngle = 0;
				}
			}

			while (currentAngle >= 3600 * DECK_LENGTH) currentAngle -= 3600*DECK_LENGTH;
			while (currentAngle < 0) currentAngle += 3600*DECK_LENGTH;
			float anglePos = (float)currentAngle / 3600;
			
			int count = 0;
			foreach (PlayerSlotChar slot in deckScript) {
				float angle = slot.GetSlotIndex() + anglePos;
				slot.transform.localPosition = SwipePos(angle, depthControlePanels[count]);
				count++;
			}
		}
		/// <summary>
		/// Converts a screen point to this object's local space through the UI camera, then scales
		/// x by 320 and y by 200. This makes the wheel centre the origin for the angle maths in
		/// UpdateSwipe.
		/// </summary>
		private Vector2 WidgetTappedPos(Vector2 screenPos) {
			Camera UICam = NGUITools.FindCameraForLayer(gameObject.layer);
			Vector3 pixelpos = UICam.ScreenToWorldPoint(screenPos);
			Vector3 localpos = transform.worldToLocalMatrix.MultiplyPoint3x4(pixelpos);
			float x = localpos.x / 320.0f;
			float y = localpos.y / 200.0f;
			return new Vector2(x, y);
		}
        /// <summary>
        /// While a press is tracked, releasing both Fire1 and Jump drops it, and moving past
        /// magDetectSwipeDistance from the press point enters SWIPE. With no press, holding a
        /// button starts one only if the UI raycast hits the bottom info or an object whose name
        /// starts with PlayerChar.
        /// </summary>
        private void DetectSwipe() {
			if (mousePressed) {
                if (!(Input.GetButton("Fire1") || Input.GetButton("Jump") )) {
					mousePressed = false;
				} else {
					Vector2 mouse = WidgetTappedPos(Input.mousePosition);
					float mag = (mouse - lastMousePos).sqrMagnitude;
				    if (mag > magDetectSwipeDistance) {
				        state = Sequence.SWIPE;
					}
				}
			} else {
                if ( Input.GetButton("Fire1") || Input.GetButton("Jump")) {
					Vector2 mouse = Input.mousePosition;
					RaycastHit Raycastit;
					bool Raycasted = UICamera.Raycast(mouse, out Raycastit);
					if (Raycasted) {
						if ( Raycastit.transform == playerInfo.transform || Raycastit.transform.name.StartsWith("PlayerChar")) {
							mousePressed = true;
							lastMousePos = WidgetTappedPos(mouse);
						}
					}
				}
			}
		}
		/// <summary>
		/// Hides the berserk button, goes straight to TO_STOP and shows each slot's berserk panel.
		/// </summary>
		public void BerserkPressed() {
            berserkButton.active = false;
			state = Sequence.TO_STOP;
            foreach(PlayerSlotChar slot in deckScript){
                slot.ShadowOn();
                if(slot._uiBerserkPanel != null){
                	(slot.gameObject.transform.Find("SlotZeroOrigin")).gameObject.SetActive(false);
                	slot._uiBerserkPanel.gameObject.SetActive(true);
                }
            }
        }

		/// <summary>
		/// Resets the static base to 1.2 and scales it by the skill buff ratio, so a ratio of 1.5
		/// gives 1.8.
		/// </summary>
		private float GetBerserkTimeMax() {
			_BERSERK_TIME = 1.2f;
			
			return _BERSERK_TIME * _berserkMain.GetSkillBuffTimeRatio();
		}

		private void UpdateSwipe() {
			// Fraction of the timer used this step. In FixedUpdate, Time.deltaTime is the fixed
			// step, so 0.02 with timerLength 5 gives 0.004.
			float time = Time.deltaTime / timerLength;
			
			if (isBerserkMode) {
				float berserkGauge = currentPower * 0.3f;
				if (berserkGauge < MaxBerserkSize) {
					berserkPower.power = berserkGauge;
				} else {
					berserkPower.power = MaxBerserkSize;
				}
                // Tenths digit of currentPower, which changes every 0.1 of power (0.37 gives 3).
                // Each change spawns a fire on a random slot while fewer than five exist.
                int which_ten_second = ((int)(currentPower * 10.0f)) % DECK_LENGTH;
                if (which_ten_second != per10sec) {
                    per10sec = which_ten_second;
                    if (berserks.Count < 5) {
                        PlayerSlotChar rand_slot = deckScript[UnityEngine.Random.Range(0,deckScript.Length)];
						BattleCharacterParam rand_bcp = rand_slot.GetBCP();
						Transform t = rand_slot.transform;
						GameObject newBerserkFire = NGUITools.AddChild(_goCharaCneterPanel, berserkFirePrefab);
						BerserkFire script = newBerserkFire.GetComponent<BerserkFire>();
						berserks.Add(script);
						script.Setup(rand_bcp, t);
					}
				}

				bool engine = false;
				if ( !_berserkAttackTimingOneAttack ||_berserkPowerAttackCount > 0 ) {
					engine = true;
				}
				float fPowerInterval = 0;
				// Power attacks fire at 1.5, then at (count + 1) * interval. With interval 1 the
				// next ones come at 2.0, 3.0 and so on, at most one per step.
				if ( _berserkPowerAttackCount == 0 ) {
					fPowerInterval = 1.5f;  //* 100km/hまでの時間となる　これ以下は攻撃させない
				} else {
					fPowerInterval = PlayerRoll._berserkAttackPowerInterbal;
				}
				float fPower = (_berserkPowerAttackCount + 1) * fPowerInterval;
				if ( currentPower > fPower ) {
					EVVELIA.RootController.root.effectController.OffBerserkEffect();
					_berserkPowerAttackCount++;
					BerserkAttackOne();
				}
				if ( engine ) {
					// Remaining time shrinks by the timer fraction and drives the gauge. Elapsed
					// time is measured from the full maximum, so a gauge that started at half
					// already counts as half elapsed. With max 1.2 and 0.6 remaining, fTime 0.6
					// passes the 0.2 threshold at once, and time attacks catch up one per step.
					_berserkTime -= time;
					_berserkMain.SetGauge( _berserkTime / GetBerserkTimeMax() );
					float fTime = GetBerserkTimeMax() - _berserkTime;
					float fTimeInterval = (_berserkTimeAttackCount + 1) * PlayerRoll._berserkAttackTimeInterbal;
					if ( fTime > fTimeInterval ) {
						_berserkTimeAttackCount++;
						BerserkAttackOne();
					}


					// Red screen strength is power / 50, capped at 0.15, so power 5 gives 0.1.
					float _rushValue = currentPower / 50f;
if ( _rushValue >= 0.15f ) {
	_rushValue = 0.15f; 
}
					EVVELIA.RootController.root.effectController.SetBerserkRedScreem( _rushValue );
				}


				// When the gauge reads exactly 0, control passes to TO_STOP, which tweens the
				// slots home and calls the done callback.
				if ( _berserkMain.GetGauge() == 0 ) {
					state = Sequence.TO_STOP;
					//* スロットのUIの片づけ
					foreach (PlayerSlotChar slot in deckScript) {
						slot.ShadowOn();
					}
					_berserkMain.UpdateGauge();//* 画面が真っ赤にならなくなっても点滅だけが残る症状へのケア
                    //* その他の消去は時間になったら　CreaseBerserkで
				}
			} else {
                // A normal swipe ends as soon as both buttons are released.
                if (!(Input.GetButton("Fire1") || Input.GetButton("Jump") )) {
				    state = Sequence.TO_STOP;
    				mousePressed = false;
                    return;
                }
			}

			Vector2 mouse = Input.mousePosition;
			Vector2 newMousePos = WidgetTappedPos(mouse);
			float angle1, angle2;
			try {
			     // Atan2(x, y) measures the pointer's bearing from the widget's +y axis.
			     angle1 = Mathf.Atan2(lastMousePos.x, lastMousePos.y) * Mathf.Rad2Deg;
			} catch (Exception ex){ 
				lastMousePos = newMousePos;
				return;
			}
			try {
			     angle2 = Mathf.Atan2(newMousePos.x, newMousePos.y) * Mathf.Rad2Deg;
			} catch (Exception ex){ 
				return;
			}
			float angleDifference= angle2 - angle1;
			// Wraps the difference into [-180, 180] so crossing the seam counts as a small move:
			// going from 170 to -170 gives -340, which is corrected to 20.
			if (angleDifference > 180.0f) angleDifference -= 360;
			if (angleDifference < -180.0f) angleDifference += 360;
			lastMousePos = newMousePos;
			
			// A 10 degree drag with rollerRate 2 sets speed 1000, about 0.28 slot steps. abs is
			// the fraction of a full turn (1/360 per degree). currentrps adds turns per timer
			// fraction and then halves, so it tracks a decaying average. currentPower grows by
			// chargePower per full turn.
			speed = (int)(angleDifference * 50.0f * rollerRate);
			float abs = Mathf.Abs(angleDifference * 0.0027777778f);
			currentrps += abs / time / roundPerSeconds * rollerRate;
			currentrps *= 0.5f;
			currentPower += abs * chargePower;
			UpdateRoll();
		}

		private System.Action<int> _singleAttack;
		/// <summary>
		/// Picks a random slot among the first DECK_LENGTH whose bad status is absent or has
		/// detail1 equal to 1, and passes its index to the single-attack callback. The Any check
		/// returns early when no slot qualifies, which keeps the retry loop from spinning forever.
		/// </summary>
		private void BerserkAttackOne() {
			int charaNum = 0;
			if(!deckScript.Take(DECK_LENGTH).Any(s => s.GetBCP().badStatus == null || s.GetBCP().badStatus.detail1 == 1)){
				return;
			}
			while(true){//崩れた要素は無視して再抽選
				charaNum = UnityEngine.Random.Range(0,DECK_LENGTH);
				PlayerSlotChar attacker = deckScript[charaNum];
                if(attacker.GetBCP().badStatus == null || attacker.GetBCP().badStatus.detail1 == 1){
					//* roll内でCDが開いているものはオートに攻撃される
					break;
                }
			}
			_singleAttack(charaNum);
		}

		private int per10sec = 0;

		private void FixedUpdate() {
			switch (state) {
                //停止時処理
                case Sequence.STOP:
					return;
                //ルーレットスタート待機
                case Sequence.WAIT_FOR_SWIPE_START:
					if ( EVVELIA.RootController.root.tutorialController.GetPhase() != 9999
					  && EVVELIA.RootController.root.tutorialController.GetStep() < 14 ) {
						return;
					}
					DetectSwipe();
                    // These resets repeat every step while waiting, so the counters start fresh at
                    // the moment DetectSwipe switches to SWIPE. _berserkTime starts from the
                    // current gauge, so 0.5 of 1.2 gives 0.6.
                    per10sec = 0;
                    
                    //* バーサーク用変数初期化
                    _berserkPowerAttackCount = 0;
                    _berserkTimeAttackCount = 0;
                    _berserkDamageAll = 0;
                    berserkPower.power = 0.0f;
                    _berserkTime = GetBerserkTimeMax() * _berserkMain.GetGauge();
					return;
				case Sequence.SWIPE:
					UpdateSwipe();
					return;
				case Sequence.AUTO_SWIPE:
					// 1300 units per step, so the 18000-unit arena spin takes 14 steps before
					// stopping.
					float _speed = 1300f * _EffectSpeed;
					speed = (int)_speed;
					UpdateRoll();
					return;
				case Sequence.TO_STOP:
					// Eases toward the nearest slot boundary. Past half a slot, it moves forward
					// by half the remaining gap plus 1; otherwise it moves backward. For example,
					// offset 3000 leaves 599, giving speed 300; then 299 gives 150, halving each
					// step.
					int stopPos = currentAngle % 3600;
					if (stopPos >= 1800) {
						stopPos = 3600 - 1 - stopPos;
						speed = stopPos / 2 + 1;

					} else {
						stopPos = 0 - stopPos;
						speed = stopPos / 2 - 1;
					}

					// Outside arena the wheel snaps to angle 0. stopPos from the previous angle
					// then reaches 0 on the next step, and deckStartIndex becomes 0.
					if ( !isArena ) {
						currentAngle = 0;//恒等的でないといけない
						speed = 0;//恒等的でないといけない
					}

					UpdateRoll();
					
					if (stopPos == 0) {
						mousePressed = false;
						state = Sequence.TO_STOP_FIX;
						int oldDeckStartIndex = deckStartIndex;
						// Rounds the angle to the nearest slot and counts backward: currentAngle
						// 7200 or 7199 gives 10 - 2 = 8, so offsets of index - 8 match the wheel
						// offsets of index + 2.
						deckStartIndex = DECK_LENGTH - (currentAngle+(3600 / 2 - 1))/(3600);
						while (deckStartIndex >= DECK_LENGTH) deckStartIndex -= DECK_LENGTH;
						while (deckStartIndex < 0) deckStartIndex += DECK_LENGTH;
						
						for (int slotCount=0; slotCount<deckScript.Length; slotCount++) {
							int count = 0;
							TweenPosition tween = TweenPosition.Begin(deckScript[slotCount].gameObject, tweenTime / _EffectSpeed, FixedXPos(deckScript[slotCount].GetSlotIndex()-deckStartIndex, depthControlePanels[slotCount]));

							if (slotCount == 0) {
								// Goodies are applied as the return tween starts; the effects and
								// the callback wait for the first slot's tween to finish.
								if ( isBerserkMode ) {
									goodiesStack.ApplyGoodies();
								}
                                VGEventDelegate.Set(tween.onFinished, delegate() {
									if ( isBerserkMode ) {
										berserkPower.Splash();
										foreach(BerserkFire fire in berserks) {
											fire.Fire();
										}
										EVVELIA.RootController.root.effectController.EndBerserkRedScreem();
									}
									// State returns to STOP before the callback, so the callback
									// can start a new swipe, which the Start methods allow only
									// from STOP.
									state = Sequence.STOP;
									
									if (swipeDoneCallback != null) {
										swipeDoneCallback(currentPower);
									}
                                    foreach(PlayerSlotChar slot in deckScript){
                                        if(slot._uiBerserkPanel != null){
                                        	(slot.gameObject.transform.Find("SlotZeroOrigin")).gameObject.SetActive(true);
                                        	slot._uiBerserkPanel.gameObject.SetActive(false);
                                        }
                                    }
                                },true);
							}
						}
					}
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Falls back to the first slot when bcp is not in the deck.
		/// </summary>
		public DDBattle.IBattleActorVisual FindVisual(BattleCharacterParam bcp) {
			foreach(PlayerSlotChar slot in deckScript) {
				if (slot.GetBCP() == bcp) {
					return slot;
				}
			}
			return deckScript[0];
		}

        /// <summary>
        /// Falls back to this object when bcp is not in the deck.
        /// </summary>
        public GameObject FindCharObject(BattleCharacterParam bcp) {
            foreach(PlayerSlotChar slot in deckScript) {
                if (slot.GetBCP() == bcp) {
                    return slot.slotZeroOrigin;
                }
            }
            return gameObject;
        }

        /// <summary>
        /// Returns null when bcp is not in the deck.
        /// </summary>
        public Transform FindEffectSpawnTransform(BattleCharacterParam bcp) {
            foreach(PlayerSlotChar slot in deckScript) {
                if (slot.GetBCP() == bcp) {
                    return slot.slotZeroOrigin.transform;
                }
            }
            return null;
        }

        public void StartRecoverEffect(DDBattle.BattleCharacterParam.GOOD_EFFECT effect) {
            foreach(PlayerSlotChar slot in deckScript) {
                slot.GetBCP()._goodEffect = effect;
            }
        }

		public void SetTutorialOne(){
			// Hides every slot except slot 0.
			for(int i=1; i<DECK_LENGTH; i++){
				deckScript[i].gameObject.SetActive(false);
			}
		}
		public void SetTutorialAll(){
			// Reactivates only slots 6 to 9.
			for(int i=6; i<DECK_LENGTH; i++){
				deckScript[i].gameObject.SetActive(true);
			}
		}

		public PlayerSlotChar[] GetPlayerSlotChars(){
			return deckScript;
		}

}
}
