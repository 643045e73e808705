/*
 * Shows the result panel after a floor of the mugen dungeon is cleared. CreateScreen reads the
 * dungeon, floor, score values and progress flags from DataDungeon and DATAPOOL. It writes them
 * into the number widgets and labels, then queues one PartsAction per panel part with rising start
 * times so the parts appear in sequence. It resets the floor score before handing off to
 * ResultBase.CreateScreen. Update polls DataDungeon.root._nextFloorReady to reveal the second next
 * button, and Button_Next closes the screen only once the next floor is ready.
 */
using System;
using UnityEngine;

namespace EVVELIA
{
	public class ScreenMugenFloorClear : ResultBase
	{
		/// <summary>
		/// Start time of the first queued part; MOVE_FRAME is both the duration passed to each part
		/// and the step added to the start time after each group.
		/// </summary>
		private const float START_TIME = 0.2f;
		private const float MOVE_FRAME = 0.3f;

		public GameObject _goresultL;
		public GameObject _goresultR;
		public GameObject _goresultnewrecord;

		public GameObject _goscoreL;
		public GameObject _goscoreR;
		public GameObject _goscorebonusL;
		public GameObject _goscorebonusR;
		public GameObject _gototalscoreL;
		public GameObject _gototalscoreR;
		public GameObject _gototalscorenewrecord;

		public GameObject _gorankingL;
		public GameObject _gorankingR;

		public GameObject _goconquest;

		public GameObject _gocommentL;
		public GameObject _gocommentR;

		public GameObject _buttonnext;
		public GameObject _buttonnext2;

		public dd_Number _numberresult;
		public dd_Number _numberscore;
		public dd_Number _numberscorebonus;
		public dd_Number _numbertotalscore;
		public dd_Number _numberranking;

		public UILabel _labeltitle;
		public UILabel _labelranking;
		public UILabel _labelname;
		public UILabel _labelmessage;

		public UITextureWithAlpha _textureChara;
		public UITextureWithAlpha _textureCharaShadow;
		public UISprite _spriteRank;
		/// <summary>
		/// Set once _buttonnext2 has been shown, so Update stops polling the next-floor flag after
		/// that.
		/// </summary>
		private bool _loadEndCheck;

		public override void CreateScreen ()
		{
			staticdata.dungeon dungeon = DataDungeon.root._saveStartData._SelectedDungeon._sdDungeon;
			string title = dungeon.dungeonname;

			int resultfloor = DataDungeon.root._saveStartData._floor;
			// Only a value of exactly 1 counts as a new floor record; any other value leaves the
			// marker out of the sequence.
			bool newrecordfloor = DATAPOOL.root.dungeon_progress.new_floor == 1 ? true : false;
			// All score values are read here, before ResetFloorResultScore is called at the end of
			// this method, so the panel shows the figures from before the reset.
			int score = DataDungeon.root._dungeonScore.GetFloorSumScore();
			int scorebonus = DataDungeon.root._dungeonScore.GetFloorClearScore();
			int totalscore = DataDungeon.root._dungeonScore.GetSumScore();
			bool newrecordscore = DATAPOOL.root.dungeon_progress.new_score == 1 ? true : false;

			int ranking = DATAPOOL.root.dungeon_progress.friend_ranking;

			if(_spriteRank != null)
			{
				//ランキング表示
				_spriteRank.spriteName = ScreenArena.GetRankingTextSpriteName(ranking, "arena_blackline_moji09_");
			}

			// メインキャラ決定
			int id = this.GetRandomPartyMemberId();
			// The portrait, name and message all come from one randomly chosen party member, so
			// they change between runs.
			staticdata.chara chara = dd_DataPool.root.GetSDCharaData(id);

			// ニューレコードボタン非表示
			_goresultnewrecord.SetActive(false);
			// Both new-record markers start hidden; each is queued for display below only when its
			// flag is set.
			_gototalscorenewrecord.SetActive(false);

			//データセット
			SetNumber(_numberresult,resultfloor.ToString());
			SetNumber(_numberscore,score.ToString());
			SetNumber(_numberscorebonus,scorebonus.ToString());
			SetNumber(_numbertotalscore,totalscore.ToString());
			SetNumber(_numberranking,ranking.ToString());

			ScreenController.SetCharaTexture(_textureChara,_textureCharaShadow,chara.gra_id,null);

			_labeltitle.text = title;
			// Only the first entry of the character's name array is shown.
			_labelname.text = chara.name[0];
			_labelmessage.text = chara.text;

			//スコア表示リストの作成
			float time = START_TIME;
			// Timing example: the left result part starts at 0.2 and the right one at 0.5. The
			// next group starts at 0.8, or at 1.1 when the floor new-record marker takes the 0.8
			// slot.
			float frame = MOVE_FRAME;

			//クリアした階層数表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goresultL,0,0,ResultBase.TEXTDEPTH,0));
			time += frame;
			// Left parts pass -OFFSET_X and right parts pass OFFSET_X as the offset, and each
			// left/right pair shares one start time.
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goresultR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;

			if(newrecordfloor)
			{
				_partsaction.Add(new ResultBase.PartsAction(time,frame,_goresultnewrecord,0,0,ResultBase.TEXTDEPTH,0));
				time += frame;
			}

			//クリアスコア表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscoreL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscoreR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;

			//クリアボーナス表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscorebonusL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goscorebonusR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;

			//最終スコア表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gototalscoreL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gototalscoreR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;

			if(newrecordscore)
			{
				_partsaction.Add(new ResultBase.PartsAction(time,frame,_gototalscorenewrecord,0,0,ResultBase.TEXTDEPTH,0));
				time += frame;
			}

			//ランキング表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gorankingL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gorankingR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;

			// This part alone uses twice the usual offset.
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_goconquest,OFFSET_X*2,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			time += frame;

			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gocommentL,-OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_gocommentR,OFFSET_X,0,ResultBase.FRAMEDEPTH,ResultBase.FRAMEALPHA));
			// With no new records, the parts start at 0.2, 0.5, 0.8, 1.1, 1.4, 1.7, 2.0 and 2.3,
			// and the next button follows at 2.6. Each new-record marker shifts everything after
			// it by 0.3.
			time += frame;

			// OKボタン表示
			_partsaction.Add(new ResultBase.PartsAction(time,frame,_buttonnext,0,0,1,0));

			//スコア情報リセット
			DataDungeon.root._dungeonScore.ResetFloorResultScore();

			// Called last, so the base class gets the complete _partsaction list.
			base.CreateScreen();
		}

		public override void OnOpenScreen ()
		{
			// Tells the next-floor listener the result screen has opened, before the base open
			// handling runs.
			DataDungeon.root._nextFloorListener(string.Empty);
			base.OnOpenScreen();
		}

		/// <summary>
		/// Shuffles the party's character ids with a Fisher–Yates pass and returns the first one,
		/// so each member is equally likely. The party must hold at least one player, or list[0]
		/// has nothing to return.
		/// </summary>
		private int GetRandomPartyMemberId ()
		{
			btl_char_t[] players = DataDungeon.root._saveStartData._questMap.players;
			var list = new System.Collections.Generic.List<int>();
			for( int i = 0; i < players.Length; ++i )
			{
				list.Add(players[i].char_id);
			}

			//　ランダム化
			System.Random rng = new System.Random();
			int k = list.Count;
			while (k > 1)
			{
				k--;
				// Next(k+1) returns 0..k inclusive, so an element may swap with itself. With three
				// ids, k=2 swaps slot 2 with any of slots 0–2, then k=1 swaps slot 1 with slot 0
				// or 1.
				int n = rng.Next(k+1);
				int value = list[n];
				list[n] = list[k];
				list[k] = value;
			}

			return list[0];
		}

		/// <summary>
		/// Every number on this panel uses the base color and depth 30.
		/// </summary>
		private void SetNumber(dd_Number number,string value)
		{
			number.UpdateNumber(value,dd_Number.NumberColor.BASECOLOR,false);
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
					if(_resultstart)
					{
					}
					break;
				case "Button_Next":
					// Both conditions are required: the first next button must have been activated
					// and the next floor must be ready, otherwise the click is ignored.
					if(_buttonnext.activeSelf && DataDungeon.root._nextFloorReady)
					{
						// The close listener is notified before this screen is popped.
						DataDungeon.root._closeFloorResultListener(string.Empty);
						//結果表示を閉じる
		    			RootController.root.screenController.PopScreen();
					}
			    	break;
			}
		}

		/// <summary>
		/// UpdateView runs every frame. The next-floor check runs each frame only until the flag
		/// turns true, and it does nothing when _buttonnext2 is not assigned.
		/// </summary>
		private void Update()
		{
			UpdateView();

			if(_loadEndCheck)
			{
				return;
			}

			if(_buttonnext2 != null)
			{
				if(!DataDungeon.root._nextFloorReady)
				{
					_buttonnext2.SetActive(false);
				}
				else
				{
					_buttonnext2.SetActive(true);
					_loadEndCheck = true;
				}
			}
		}
	}
}
