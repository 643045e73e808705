/*
 * Fills one arena rival row from an arena_battle_list_t: name, level, rank number and rank sprite,
 * points, and the leader portrait or an empty slot. Once the rival has been battled, a win or lose
 * marker appears and the portrait is masked.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// One rival row of the arena: leader character, name, level, rank and battle points. A rival
	/// already fought is greyed and marked won or lost.
	/// </summary>
	public class ArenaButtonRival : MonoBehaviour
	{
		public UILabel _labelName;
		public dd_Number _numLevel;
		public dd_Number _numRank;
		public UISprite _spriteRank;
		public dd_Number _numPoint;
		public dd_Character _character;
		public GameObject _goWin;
		public GameObject _goLose;

		public void SetRivalData( arena_battle_list_t rival )
		{
			_labelName.text = rival.name;
			_numLevel.UpdateNumber( rival.level.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numLevel.UpdateDepth( 35 );
			_numRank.UpdateNumber( rival.arena_rank.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numRank.UpdateDepth( 35 );
			_spriteRank.spriteName = ScreenArena.GetRankingTextSpriteName( rival.arena_rank, "arena_blackline_moji09_" );
			_numPoint.UpdateNumber( rival.point.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numPoint.UpdateDepth( 35 );

			_character.Initialize();
			// A rival without a leader character gets an empty portrait.
			if( rival.chara != null )
			{
				_character.SetCharaData( rival.chara, dd_DataPool.root.GetSDCharaData( rival.chara.chara_id ) );
			}
			else
			{
				_character.SetEmpty();
			}

			// Only a value of 1 counts as battled.
			bool battled = ( rival.is_battled == 1 );
			_goWin.SetActive( battled && rival.is_win == 1 );
			// For a battled rival, any is_win other than 1 is a loss, so exactly one marker shows;
			// an unbattled rival shows neither.
			_goLose.SetActive( battled && rival.is_win != 1 );
			if( battled )
			{
				_character.SetMask();
			}
		}
	}
}
