/*
 * Fills one helper row with a character, attack, defence, points and a background, in two
 * variants. SetHelperData shows the quest-helper part and hides _goFriend. SetHelperFriendData
 * shows the friend part with a last-play or request age and hides _goQuest. Both call Initialize
 * first, which creates the character view once per object and caches the button. UpdateChara,
 * UpdateBG and UpdateBGFriend therefore need Initialize to have run. state indexes three-element
 * tables, so it must be 0, 1 or 2.
 */
using UnityEngine;

// お手伝いアイテムクラス
namespace EVVELIA {
public class FriendItem : MonoBehaviour {

	// キャラクター表示
	dd_Character _charaView;

	// ポイント表示
	public dd_Number _numPoint;

	// Lv表示
	public dd_Number _numLevel;

	// 攻撃力表示
	public dd_Number _numAtk;

	// 防御力表示
	public dd_Number _numDef;

	// 名前表示
	public UILabel _labelName;

	// 時間を示唆しているスプライト
	public UISprite _spriteTime;

	// 一定時間待ち時間表示
	public dd_Number _numTime;

	// タイプ（自分 or 友達のキャラ）で変えるべきBGなど
	public UISprite _spriteBG;
	/// <summary>
	/// Set only by UpdateBG; the friend variant leaves it unchanged.
	/// </summary>
	public UISprite _spriteType;

	// ヘルパーデータ
	quest_helper_t _helper;

	// キャラのプレハブ
	public GameObject _prefabChara;

	// ボタンコンポーネント
	UIButton _button;

	/// <summary>
	/// Used by UpdateFriendTime, where state chooses between the last-play pair and the request
	/// pair.
	/// </summary>
	public dd_Number 	_numFriendTime;		// 最終プレイ時間
	public UISprite		_spriteFriendTime;	// 最終プレイ時間アイコン
	public dd_Number 	_numFriendRequestTime;		// 申請からの時間
	public UISprite		_spriteFriendRequestTime;	// 申請からの時間アイコン

	/// <summary>
	/// _goFriend is hidden for quest rows and _goQuest for friend rows. UpdateFriendTime hides
	/// either _goFriendLastTime or _goFriendRequest depending on state.
	/// </summary>
	public GameObject	_goQuest;
	public GameObject	_goFriend;
	public GameObject	_goFriendLastTime;
	public GameObject	_goFriendRequest;

	// お手伝いのキャラ表示(リリース時に必要)
	GameObject _gocharacterface;

	// 初期化処理
	public void Initialize()
	{
		// キャラ表示初期化
		GameObject gopos = transform.Find("CharacterPos").gameObject;

		// The character child is created only on the first call, so calling Initialize from each
		// setter does not add duplicate faces.
		if(_charaView == null){
			_gocharacterface = NGUITools.AddChild(gopos, _prefabChara);
			_charaView = _gocharacterface.GetComponent<dd_Character>();
			_charaView.Initialize();
		}


		// Fetched on every call; UpdateBG and UpdateBGFriend write to it.
		_button = GetComponent<UIButton>();
	}

	///////////////////////////////////////////////////////////////////////////////
	// 情報をセットする - クエストヘルパー用
	public void SetHelperData(quest_helper_t helper)
	{
		Initialize();
		
		_helper = helper;
			
		//	名前
		_labelName.text = _helper.name;

		// キャラクタ
		UpdateChara(_helper.chara);
		
		// レベル
		UpdateLevel(_helper.level);

		// ポイント
		UpdatePoint(_helper.point);
		
		// 待ち時間表示
		UpdateTime(_helper.time);

		// BGを変更する
		UpdateBG(_helper.state);
		
		_goFriend.SetActive(false);
	}


	///////////////////////////////////////////////////////////////////////////////
	// 情報をセットする - フレンドヘルパー用
	public void SetHelperFriendData(quest_helper_t helper, int state)
	{
		Initialize();
		
		_helper = helper;
		
		//	名前
		_labelName.text = _helper.name;
		
		// キャラクタ
		UpdateChara(_helper.chara);
		
		// レベル
		UpdateLevel(_helper.level);
		
		// ポイント
		UpdatePoint(_helper.point);
		
		// BGを変更する
		UpdateBGFriend(state);

		// Friend rows show an age display in place of UpdateTime.
		UpdateFriendTime(_helper.time,state);

		_goQuest.SetActive(false);
	}

	///////////////////////////////////////////////////////////////////////////////
	// フェイスボタンを押下できないのであれば、名前をセットしておく
	public void SetFaceButton(string buttonname)
	{
		// Renames the face object so clicks report this name. It does nothing before Initialize
		// has created the face.
		if(_gocharacterface != null){
			_gocharacterface.name = buttonname;
		}
	}

	///////////////////////////////////////////////////////////////////////////////
	// 待ち時間表示
	public void UpdateTime(int time)
	{
		// time is a timestamp. The age is client time minus it, clamped to 0 when the timestamp is
		// ahead of the client.
		time = RootController.root.mainStatus.GetClientTime() - time;
		if(time < 0){
			time = 0;
		}
		
		// Units use strict greater-than. Ages of 86401 s or more show days, capped at 99; 3601 to
		// 86400 s show whole hours (86400 shows 24); 3600 s or less show whole minutes (3600 shows
		// 60).
		if(time > 60 * 60 * 24){
			int days = time / (60 * 60 * 24);
			if(99 < days){ 
				days = 99;
			}
			_numTime.UpdateNumber(days.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
			_spriteTime.spriteName = "icon_dungeon_day";
		}
		else if(time > 60 * 60){
			int hours = time / (60 * 60);
			_numTime.UpdateNumber(hours.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
			_spriteTime.spriteName = "icon_dungeon_hour";
		}
		else{
			int mins = time / 60;
			_numTime.UpdateNumber(mins.ToString(), dd_Number.NumberColor.PARAM_YELLOW, false);
			_spriteTime.spriteName = "icon_dungeon_minute";
		}
		_numTime.UpdateDepth(15);
		// お手伝いで時間を表示しない
		_spriteTime.gameObject.SetActive(false);
		_numTime.gameObject.SetActive(false);
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// ポイント表示
	public void UpdatePoint(int point)
	{
		// Points are always drawn in blue.
		_numPoint.UpdateNumber(point.ToString(), dd_Number.NumberColor.BLUE, false);
		_numPoint.UpdateDepth(15);
	}

	///////////////////////////////////////////////////////////////////////////////
	// レベル表示
	public void UpdateLevel(int level)
	{
		// レベル表示は抜いた
	}

	///////////////////////////////////////////////////////////////////////////////
	// キャラクター表示更新
	public void UpdateChara(chara_t chara)
	{
		// The master record is looked up by chara_id and passed with the instance data to the
		// view; atk and def come from the instance.
		staticdata.chara schara = dd_DataPool.root.GetSDCharaData(chara.chara_id);
		_charaView.SetCharaData(chara, schara);
		
		_numAtk.UpdateNumber(chara.atk.ToString(), dd_Number.NumberColor.BASECOLOR, false);
		_numAtk.UpdateDepth(15);
				
		_numDef.UpdateNumber(chara.def.ToString(), dd_Number.NumberColor.BASECOLOR, false);
		_numDef.UpdateDepth(15);
	}

	///////////////////////////////////////////////////////////////////////////////
	// background更新
	public void UpdateBG(int state)
	{
		// State 0 gives the orange background with the guest icon; states 1 and 2 give blue with
		// the friend icon.
		string[] bgstring = {"button_orange_07", "button_blue_07", "button_blue_07"};
		_button.normalSprite = bgstring[state];
		_spriteBG.spriteName = bgstring[state];
		
		string[] typestring = {"icon_guest", "icon_friend", "icon_friend"};
		_spriteType.spriteName = typestring[state];
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// background更新
	public void UpdateBGFriend(int state)
	{
		// The colours are the reverse of UpdateBG: 0 is blue, 1 and 2 are orange. The type icon is
		// not changed here.
		string[] bgstring = {"button_blue_07", "button_orange_07", "button_orange_07"};
		_button.normalSprite = bgstring[state];
		_spriteBG.spriteName = bgstring[state];
	}
	
	///////////////////////////////////////////////////////////////////////////////
	// 時間表示更新
	public void UpdateFriendTime(int time, int state)
	{
		time = RootController.root.mainStatus.GetClientTime() - time;
		if(time < 0){
			time = 0;
		}
		
		dd_Number num = null;
		// All four lookup tables follow one rule. States 0 and 1 use the last-play display in
		// yellow with "icon_final_play_" sprites; state 2 uses the request display in red with
		// "icon_request_".
		dd_Number[] numstring = {_numFriendTime, _numFriendTime, _numFriendRequestTime};
		num = numstring[state];
		
		dd_Number.NumberColor numc = dd_Number.NumberColor.BASECOLOR;
		dd_Number.NumberColor[] numcstring = {dd_Number.NumberColor.PARAM_YELLOW, dd_Number.NumberColor.PARAM_YELLOW, dd_Number.NumberColor.CHARGE_RED};
		numc = numcstring[state];
		
		UISprite spr = null;
		UISprite[] sprstring = {_spriteFriendTime, _spriteFriendTime, _spriteFriendRequestTime};
		spr = sprstring[state];
		
		string spri = null;
		string[] sprisstring = {"icon_final_play_", "icon_final_play_", "icon_request_"};
		spri = sprisstring[state];

		// ゲストフレンドリクエストのときは隠す
		if(state == 2){
			// Only one container is switched off; the other keeps whatever active state it already
			// had.
			_goFriendLastTime.SetActive(false);
		}
		else{
			_goFriendRequest.SetActive(false);
		}

		// Same thresholds as UpdateTime. The unit suffix is appended to the prefix, so state 2 and
		// an age of 7200 s show 2 with "icon_request_hour".
		if(time > 60 * 60 * 24){
			int days = time / (60 * 60 * 24);
			if(99 < days){ 
				days = 99;
			}
			num.UpdateNumber(days.ToString(), numc, false);
			spr.spriteName = spri + "day";
		}
		else if(time > 60 * 60){
			int hours = time / (60 * 60);
			num.UpdateNumber(hours.ToString(), numc, false);
			spr.spriteName = spri + "hour";
		}
		else{
			int mins = time / 60;
			num.UpdateNumber(mins.ToString(), numc, false);
			spr.spriteName = spri + "minute";
		}
		num.UpdateDepth(15);
	}

}
}
