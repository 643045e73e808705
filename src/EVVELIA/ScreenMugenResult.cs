/*
 * Final result screen for a mugen run. Its variant is chosen by the static _type, which SetType
 * sets before the screen is created. CreateScreen reads the floor, the score components, the
 * knapsack score items and a fixed clear bonus. If dungeon_progress is missing, the new-record
 * flags default to false and the ranking to 1. It then fills the numbers with per-row colors,
 * queues the PartsActions and sets the screen title by type. Button_Next leads to quest select or
 * to the map, depending on the spot tutorial state.
 */
using UnityEngine;

namespace EVVELIA
{
	public class ScreenMugenResult : ResultBase
	{
		public enum _TYPE
		{
			CLEAR,
			LEAVE,
			GAMEOVER
		}
		
		private const float START_TIME = 0.2f;
		private const float MOVE_FRAME = 0.3f;

		public GameObject _goresultL;
		public GameObject _goresultR;
		public GameObject _goresultnewrecord;

		public GameObject _goscoreL;
		public GameObject[] _goscoreR;
		public GameObject _gobonusL;
		public GameObject _gobonusR;
		public GameObject _golastscoreL;
		public GameObject _golastscoreR;
		public GameObject _golastscorenewrecord;

		public GameObject _gorankingL;
		public GameObject _gorankingR;

		public GameObject _buttonnext;

		public dd_Number _numberresult;
		public dd_Number[] _numberscore;
		public dd_Number _numberbonus;
		public dd_Number _numberfinalscore;
		public dd_Number _numberranking;

		public UILabel _labeltitle;
		public UISprite _spriteRank;

		/// <summary>
		/// Static, so the value set by SetType survives until the screen instance is created. It
		/// defaults to CLEAR, the enum's zero value, if SetType is never called.
		/// </summary>
		private static _TYPE _type;

		public static void SetType(_TYPE type)
		{
			_type = type;
		}
		
		public override void CreateScreen()
		{
			staticdata.dungeon dungeon = DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon;
			string title = dungeon.dungeonname;

			int resultfloor = DataDungeon.root._saveStartData._floor;
			// Unlike the floor-clear screen, this one tolerates a missing dungeon_progress.
			bool hasprogress = DATAPOOL.root.dungeon_progress != null ? true : false;
			bool newrecordfloor = false;

			if(hasprogress)
			{
				newrecordfloor = DATAPOOL.root.dungeon_progress.new_floor == 1 ? true : false;
			}

			int score = DataDungeon.root._dungeonScore.GetFloorSumScore();
			int scorebonus = DataDungeon.root._dungeonScore.GetFloorClearScore();
			int scoreitem = DataKnapsack.root.GetScoreItemScoreSum();
			// Only a CLEAR result adds the fixed 1,000,000 bonus.
			int scoremugenbonus = _type == _TYPE.CLEAR ? 1000000 : 0;
			// Example: a score sum of 5000 with 300 from items gives 1,005,300 on CLEAR and 5,300
			// on LEAVE or GAMEOVER.
			int totalscore = DataDungeon.root._dungeonScore.GetSumScore() + scoreitem + scoremugenbonus;
			bool newrecordscore = false;
			if(hasprogress)
			{
				newrecordscore = DATAPOOL.root.dungeon_progress.new_score == 1 ? true : false;
			}

			// Shown as 1 when no progress data exists.
			int ranking = 1;
			if(hasprogress)
			{
				ranking = DATAPOOL.root.dungeon_progress.friend_ranking;
			}
				
			if(_spriteRank != null)
			{
				//ランキング表示
				_spriteRank.spriteName = ScreenArena.GetRankingTextSpriteName(ranking, "arena_blackline_moji09_");
			}
			
			//データセット
			_labeltitle.text = title;
			SetNumber(_numberresult,resultfloor.ToString(),dd_Number.NumberColor.PINK);
			// _numberscore and _goscoreR each need at least three entries: floor score sum, clear
			// score and item score, in that order.
			SetNumber(_numberscore[0],score.ToString(),dd_Number.NumberColor.WHITE);
			SetNumber(_numberscore[1],scorebonus.ToString(),dd_Number.NumberColor.WHITE);
			SetNumber(_numberscore[2],scoreitem.ToString(),dd_Number.NumberColor.WHITE);
			SetNumber(_numberbonus,scoremugenbonus.ToString(),dd_Number.NumberColor.PINK);
			SetNumber(_numberfinalscore,totalscore.ToString(),dd_Number.NumberColor.CHARGE_YELLOW);
			SetNumber(_numberranking,ranking.ToString(),dd_Number.NumberColor.WHITE);

			// ニューレコードボタン非表示
			_goresultnewrecord.SetActive(false);
			_golastscorenewrecord.SetActive(false);

			//スコア表示リストの作成
			float time = START_TIME;
			float frame = MOVE_FRAME;

			//クリアした階層数表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goresultL,0,0,ResultBase.TEXTDEPTH,0));
			time += frame;
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goresultR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;
			
			if(newrecordfloor)
			{
				_partsaction.Add(new ResultBase.PartsAction(time,frame,_goresultnewrecord,0,0,ResultBase.TEXTDEPTH,0));
				time += frame;
			}
			
			//クリアスコア表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscoreL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			// All three right-hand score rows start together with the left label.
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscoreR[0],OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscoreR[1],OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscoreR[2],OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;
			
			//クリアボーナス表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gobonusL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gobonusR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;
			
			//最終スコア表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_golastscoreL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_golastscoreR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;
			
			if(newrecordscore)
			{
				_partsaction.Add(new ResultBase.PartsAction(time,frame,_golastscorenewrecord,0,0,ResultBase.TEXTDEPTH,0));
				time += frame;
			}
			
			//ランキング表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gorankingL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gorankingR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			// With no new records, the next button starts at 0.2 + 6 × 0.3 = 2.0; each new-record
			// marker adds 0.3.
			time += frame;

			// OKボタン表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_buttonnext,0,0,1,0));
			
			// The title id depends on the result type; it stays empty if _type matches no case.
			string idSEQuestResult = string.Empty;
			switch(_type)
			{
				case _TYPE.CLEAR:
					idSEQuestResult = "title_dungeon_mugen_04";
					break;
				case _TYPE.LEAVE:
					idSEQuestResult = "title_dungeon_mugen_03";
					break;
				case _TYPE.GAMEOVER:
					idSEQuestResult = "title_dungeon_mugen_01";
					break;
			}
			
			RootController.root.screenController.SetScreenTitle(idSEQuestResult);
			
			base.CreateScreen();
		}
		
		/// <summary>
		/// The color defaults to the base color when none is passed; the depth is always 30.
		/// </summary>
		private void SetNumber(dd_Number number,string value, dd_Number.NumberColor changecolor = dd_Number.NumberColor.BASECOLOR)
		{
			number.UpdateNumber(value,changecolor,false);
			number.UpdateDepth(30);
		}
		
		public override void OnFinishScreen ()
		{
			_resultstart = true;
			base.OnFinishScreen();
		}
		
		public void ButtonClicked(string btnname)
		{
			switch(btnname)
			{
				case "Button_Back":
					break;
				case "Button_Skip":
					break;
				case "Button_Next":
					// チュートリアルがオンならマップ画面へ
					if(RootController.root.tutorialController.GetSpotTutorial() == 0)
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.QUEST_SELECT_SCREEN);
					}
					else
					{
						RootController.root.screenController.SetScreen(SCREEN_ID.MAP_SCREEN);
						RootController.root.tutorialController.NextSpotTutorial(string.Empty);
					}
			    	break;
				case "Button_Comment":
					break;
			}
		}
	}
}
