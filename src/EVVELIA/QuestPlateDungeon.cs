/*
 * Fills a dungeon page's info plate from its stage list. The name, text and attribute icon come
 * from the first stage's static dungeon data. The clear count is the number of stages whose
 * availability status is positive, shown as the count and "/total".
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// Info plate of one dungeon page of the quest list: its name, text, attribute and how many of
	/// its stages are cleared.
	/// </summary>
	public class QuestPlateDungeon : MonoBehaviour
	{
		public UILabel _labelName;
		public UILabel _labelText;
		public UISprite _spriteAtr;
		public dd_Number _numClear;
		public dd_Number _numStage;

		private static readonly string[] _ATR_SPRITE = new string[]{
			"",
			"atr_icon_fire_b",
			"atr_icon_water_b",
			"atr_icon_earth_b",
			"atr_icon_thunder_b",
			"atr_icon_wind_b",
			"atr_icon_light_b",
			"atr_icon_dark_b"
		};

		public void Initialize()
		{
			_labelName.text = string.Empty;
			_labelText.text = string.Empty;
			_spriteAtr.spriteName = _ATR_SPRITE[0];
		}

		public void UpdateDungeon( List<DungeonDataSet> dungeonList )
		{
			// An empty or null list leaves the plate as it was, counts included.
			if( dungeonList == null || dungeonList.Count == 0 )
			{
				return;
			}
			staticdata.dungeon sdDungeon = dungeonList[0]._sdDungeon;
			_labelName.text = sdDungeon.dungeonname;
			_labelText.text = sdDungeon.text;
			// An attribute outside the table keeps the sprite already set.
			if( sdDungeon.attribute >= 0 && sdDungeon.attribute < _ATR_SPRITE.Length )
			{
				_spriteAtr.spriteName = _ATR_SPRITE[sdDungeon.attribute];
			}

			// For example, statuses 0, 1 and 2 on three stages show 2 and "/3"; a stage with no
			// _available counts as not cleared.
			int clear = 0;
			foreach( DungeonDataSet data in dungeonList )
			{
				if( data._available != null && data._available.status > 0 )
				{
					clear++;
				}
			}
			_numClear.UpdateNumber( clear.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numClear.UpdateDepth( 35 );
			_numStage.UpdateNumber( "/" + dungeonList.Count.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numStage.UpdateDepth( 35 );
		}
	}
}
