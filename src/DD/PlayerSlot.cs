/*
 * Lays out one battle deck as a row of character cards and scrolls it sideways like a slot-machine
 * reel, moving cards that leave one edge back in at the other. SetDeck builds one child card per
 * deck entry. StartRoll, StopRoll and StopRollWithFocus only change the Sequence state, and
 * FixedUpdate then advances the scroll each physics step. Once a stop is requested, the row snaps
 * onto a card boundary, the front card goes into deckStartIndex and the stop callback fires.
 * GetDeck passes that index on to the deck.
 */
using UnityEngine;
using System;
using DDBattle;

namespace DD {
public class PlayerSlot : MonoBehaviour, IBattleUI {

	//----------------------------------
	#region Constant
	//----------------------------------
	const int MAX_SPEED = 100;
	const int MIN_SPEED = 10;
	const int CARD_WIDTH = 128;

	#endregion

	//----------------------------------
	#region Prepared
	//----------------------------------

	public GameObject playerCharPrefab;
	public BattleScript battleController;
	public PlayerBottomInfo playerInfo;

	#endregion

	//----------------------------------
	#region Attribute
	//----------------------------------
	PlayerSlotChar[] deckScript;
	DDBattle.BattleDeckParam deckParam;
	public int slotMachineScrollX;
	public int speed;
	/// <summary>
	/// Top scroll speed for the current roll; StartRoll recomputes it from the HP of deck member 0.
	/// </summary>
	int speed_limit = MAX_SPEED;
	/// <summary>
	/// Total reel width, card count times CARD_WIDTH; UpdateRoll wraps slotMachineScrollX back
	/// below it.
	/// </summary>
	public int scrollLimit;
	public int focusSlotIndex;
	public int deckStartIndex;
	public enum Sequence{
		STOP,
		START,
		TO_STOP,
		TO_STOP_WITH_FOCUS
	}
	SlotActionDone stopCallback;
	public Sequence state = Sequence.STOP;
	
	public bool isQuest = true;
	public bool isArenaPlayer = false;

	#endregion

	//----------------------------------
	#region publicメソッド
	//----------------------------------

	// 編成再構成 //
	public void PurgeSlot(){
		// Destroys every card object made by SetDeck, so rebuilding does not stack old cards under
		// this object.
		if(deckScript != null) foreach ( var p in deckScript)	Destroy(p.gameObject);
		deckScript = null;
	}
	
	// 表示位置補正 //
	public int FixedXPos(int rawXpos){
		int end = deckScript.Length * CARD_WIDTH;
		// 画面左端から外側 //
		if(rawXpos < -128) return (rawXpos % end) + end;
		
		// 画面右端から外側 //
		int border = ( deckScript.Length - 2) * CARD_WIDTH;
		if(rawXpos > border) return rawXpos - end;

		return rawXpos;
	}
	
	// ステータス更新 //
	public void UpdateVisual(){
		
		// The bottom panel shows member 0's HP only; each card then reads its own deck entry
		// through its slot index.
		playerInfo.currentHP = deckParam.GetHP(0);
		
		foreach(var v in deckScript){
			var bcp = deckParam.decks[v.GetSlotIndex()];
			v.SetHP( bcp.GetHP(), bcp.GetMAXHP());
			v.WinkSkillCounter(bcp.GetActiveSkillCount());
		}
		
	}
	
	// デッキ情報を返す。ステータス状態も得る。 //
	public DDBattle.BattleDeckParam GetDeck(){
		// The selected slot is written into the deck on each call, so callers get the front card
		// from the most recent stop.
		deckParam.SetSelectedSlotIndex(deckStartIndex);
		return deckParam;
	}

	public void SetDeck(BattleDeckParam deck){

		PurgeSlot();

		this.deckParam = deck;

		this.deckScript = new PlayerSlotChar[deck.decks.Length];
		this.scrollLimit = this.deckScript.Length * CARD_WIDTH;
		int countChar = 0;
		foreach(var bcp in deck.decks){
			
			int charPos = FixedXPos(CARD_WIDTH * countChar);

			GameObject child = Instantiate(playerCharPrefab) as GameObject;
			child.SetActive(true);
			child.transform.parent = this.transform;
			float y = 0;
			// Outside quests, each card is raised on the curve 100 * cos((512 + x) * 0.004) of its
			// x position, and arena players get the mirrored curve. UpdateRoll repeats the same
			// formula, so the curve stays fixed while the cards move along it.
			if(!isQuest){
				y = 512 + charPos;
				y = 100 * (float)Mathf.Cos( y * 0.004f );
				if (isArenaPlayer) {
					y = -y;
				}
			}
			child.transform.localPosition = new Vector3(charPos,y,0) ;
			child.transform.localScale = Vector3.one;
			var charScript = child.GetComponent<PlayerSlotChar>();
			child.name = playerCharPrefab.name + "(" + countChar + ")";
			charScript.SetSlotIndex(countChar);
			charScript.SetCharacterParam(bcp, battleController);
			deckScript[countChar] = charScript;
			
			// Starting skill count and character id are only stored here; the card applies them in
			// its own Initialize.
			charScript.startUpSkillCount = bcp.GetActiveSkillCount();
			charScript.startUpcharId = bcp.charData.char_id;

			countChar++;

		}
	}
	
	public void StartRoll () {
		if(this.state == Sequence.STOP ){
			this.state = Sequence.START;
			
			int OVERWRITE_MAX_SPEED = 90;
			// Speed follows member 0's HP ratio: full HP gives 10 + 90 = 100, half HP gives 10 +
			// 45 = 55.
			this.speed_limit = MIN_SPEED
				+ (int)((float)(OVERWRITE_MAX_SPEED) * (float)deckParam.GetHP(0) / (float)deckParam.GetMaxHP(0) );
			this.speed = speed_limit;
		}
	}
	
	public void StopRoll(SlotActionDone cb){
		// Only a running reel can be stopped; in any other state the call is ignored and its
		// callback is not kept.
		if(this.state == Sequence.START){
			stopCallback = cb;
			this.state = Sequence.TO_STOP;
		}
	}
	
	public void StopRollWithFocus(int focusCardIndex,SlotActionDone cb){
		if(this.state == Sequence.START){
			stopCallback = cb;
			focusSlotIndex = focusCardIndex;
			this.state = Sequence.TO_STOP_WITH_FOCUS;
		}
	}

	#endregion

	#region privateメソッド
	//----------------------------------
	// 車輪を回す」 //
	void UpdateRoll(){
		this.slotMachineScrollX += speed;
		while(slotMachineScrollX > scrollLimit) slotMachineScrollX -= scrollLimit;

		int countChar = 0;
		foreach(var charScript in deckScript){
			int charPos = FixedXPos(slotMachineScrollX + CARD_WIDTH * countChar);
			float y = 0;
			if(!isQuest){
				y = 512 + charPos;
				y = 100 * (float)Mathf.Cos( y * 0.004f );
				if (isArenaPlayer) {
					y = -y;
				}
			}
			charScript.transform.localPosition = new Vector3(charPos,y,0) ;
			countChar ++;
		}

	}

	private void FixedUpdate(){
		switch(state){
			case Sequence.STOP:
				return;
			case Sequence.START:
				UpdateRoll();
				return;
			case Sequence.TO_STOP:
			{
				// pix is the gap to the next card boundary. While it exceeds speed_limit the reel
				// keeps full speed; after that it moves half the gap plus one, e.g. 40 → 21, 19 →
				// 10, 9 → 5, 4 → 3, 1 → 1, never passing the boundary and never stalling at 0.
				int pix = CARD_WIDTH - slotMachineScrollX % CARD_WIDTH;
				if(pix > speed_limit ){
					speed = speed_limit;
				}else{
					speed = (pix/2) + 1;
				}
				UpdateRoll();
				pix = slotMachineScrollX % CARD_WIDTH;
				if(pix == 0){
					state = Sequence.STOP;
					// With 5 cards, a scroll of 256 stops on card (5 - 2) % 5 = 3, and a scroll of
					// 640 stops on card 0.
					deckStartIndex = (deckScript.Length - slotMachineScrollX/CARD_WIDTH) % deckScript.Length;
					stopCallback();
				}
			}
				return;
			case Sequence.TO_STOP_WITH_FOCUS:
			{
				int pix = slotMachineScrollX % CARD_WIDTH;
				// A reel resting exactly on a boundary is first moved off it, so the front
				// calculation below always sees a partial card.
				if(pix == 0){
					UpdateRoll();
					return;
				}
				// front is the card that will face front at the next boundary, using the same
				// formula as deckStartIndex. With 5 cards, a scroll of 300 gives (5 - 428 / 128) %
				// 5 = 2, which matches (5 - 384 / 128) % 5 when the reel reaches 384.
				int front = (deckScript.Length - (slotMachineScrollX+ CARD_WIDTH)/CARD_WIDTH) % deckScript.Length;
				// Once the focus card is next, the normal slowing stop takes over, and its first
				// step runs in this same frame.
				if(front == focusSlotIndex){			//FocusCardTURN//
					state = Sequence.TO_STOP;			// stop 演出
					
					pix = CARD_WIDTH - slotMachineScrollX % CARD_WIDTH;
					if(pix > speed_limit ){
						speed = speed_limit;
					}else{
						speed = (pix/2) + 1;
					}
					UpdateRoll();
					
				}else{
					UpdateRoll();
				}

			}
				return;

		}
	}

	#endregion
	

	#region	 IBattleUIから使用
	/// <summary>
	/// Cards are matched by == on the parameter object; with no match the first card is returned.
	/// </summary>
	public DDBattle.IBattleActorVisual FindVisual(BattleCharacterParam bcp){
		foreach(var v in deckScript){
			if(v.GetBCP() == bcp) return v;
		}
		return deckScript[0];
	}
	public GameObject FindCharObject(BattleCharacterParam bcp) {
		foreach (var v in deckScript) {
			if (v.GetBCP() == bcp) return v.slotZeroOrigin;
		}

		// An unmatched parameter resolves to the reel object itself here, while
		// FindEffectSpawnTransform returns null instead.
		return this.gameObject;
	}
	public Transform FindEffectSpawnTransform(BattleCharacterParam bcp) {

		foreach (var v in deckScript) {
			if (v.GetBCP() == bcp) return v.slotZeroOrigin.transform;
		}
		return null;
	}
	#endregion
}

}
