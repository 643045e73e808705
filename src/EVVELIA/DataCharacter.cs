using System.Collections.Generic;

namespace EVVELIA
{
	/// <summary>
	/// The character and weapon selection that the character screens hand to each other, and the
	/// stats of a character at a level.
	/// </summary>
	public class DataCharacter
	{
		public static readonly DataCharacter root = new DataCharacter();

		// The character shown by CharacterDetailScreen, and how it is shown
		// (CharacterDetailScreen._TYPE_*).
		public chara_t				_charaData;
		public staticdata.chara		_sdChara;
		public int					_detailType;
		public bool					_invisibleMainStatusFlag;

		// What the sell and repair screens hand to their confirm dialogs.
		public List<dd_Character>	_charaList;
		public List<weapon_t>		_weaponList;
		public int					_deleteGold;
		public int					_deleteOrb;

		// Ids picked on the formation and equip change lists, and the weapon slot being changed.
		public int[]				_sortCharaList;
		public int[]				_sortWeaponList;
		public int					_weaponChange;

		public bool					isUpdateFormation;

		// The awakening handed from its confirm screen to its effect screen.
		public chara_t				charaparamK;
		public staticdata.chara		charadataAK;
		public staticdata.chara		charadataBK;
		public string[]				itemgraidsK;

		// The pages of the character detail carousel, the focused one first.
		private chara_t[]			_detailList;
		private staticdata.chara[]	_sdDetailList;

		/// <summary>
		/// hp, spd, atk and def of a character at a level, without its runes. The stats rise in a
		/// straight line from def_* at level 1 to max_* at max_lvlimit, then the character type's
		/// correction (in thousandths) applies. A level of -1 is the character's own level, and a
		/// charaId of -1 its own master data (another id gives the stats of the form it awakens
		/// into).
		/// </summary>
		public int[] CalcBaseParams( chara_t chara, int level = -1, int charaId = -1 )
		{
			if( level == -1 )
			{
				level = chara.level;
			}
			if( charaId == -1 )
			{
				charaId = chara.chara_id;
			}
			staticdata.chara sd = dd_DataPool.root.GetSDCharaData( charaId );

			int[] param = new int[4];
			int maxlv = sd.max_lvlimit;
			if( maxlv == 1 )
			{
				param[0] = sd.def_hp;
				param[1] = sd.def_spd;
				param[2] = sd.def_atk;
				param[3] = sd.def_def;
			}
			else
			{
				int n = maxlv - level;
				int m = level - 1;
				param[0] = ( sd.def_hp * n + sd.max_hp * m ) / ( maxlv - 1 );
				param[1] = ( sd.def_spd * n + sd.max_spd * m ) / ( maxlv - 1 );
				param[2] = ( sd.def_atk * n + sd.max_atk * m ) / ( maxlv - 1 );
				param[3] = ( sd.def_def * n + sd.max_def * m ) / ( maxlv - 1 );
			}
			if( DATAPOOL.root.sd_charatype != null )
			{
				foreach( staticdata.charatype ct in DATAPOOL.root.sd_charatype )
				{
					if( ct.ID == chara.type )
					{
						param[0] = param[0] * ct.correction_hp / 1000;
						param[1] = param[1] * ct.correction_spd / 1000;
						param[2] = param[2] * ct.correction_atk / 1000;
						param[3] = param[3] * ct.correction_def / 1000;
						break;
					}
				}
			}
			return param;
		}

		/// <summary>
		/// CalcBaseParams plus the rune bonuses the character has taken (m_hp, m_spd, m_atk, m_def).
		/// </summary>
		public int[] CalcParamsWithRune( chara_t chara, int level, int charaId )
		{
			int[] param = CalcBaseParams( chara, level, charaId );
			param[0] += chara.m_hp;
			param[1] += chara.m_spd;
			param[2] += chara.m_atk;
			param[3] += chara.m_def;
			return param;
		}

		public void SetCharacterDetailList( chara_t chara )
		{
			_detailList = new chara_t[]{ chara };
			_sdDetailList = null;
		}

		/// <summary>
		/// The carousel starts at the focused character and wraps round to the ones before it.
		/// </summary>
		public void SetCharacterDetailList( int focus, chara_t[] list )
		{
			_detailList = Rotate( focus, list );
			_sdDetailList = null;
		}

		public void SetCharacterDetailList( int focus, staticdata.chara[] list )
		{
			_detailList = null;
			_sdDetailList = Rotate( focus, list );
		}

		public chara_t[] GetCharacterDetailList()
		{
			return _detailList;
		}

		public staticdata.chara[] GetSDCharacterDetailList()
		{
			return _sdDetailList;
		}

		public void ReleaseCharacterDetailList()
		{
			_detailList = null;
			_sdDetailList = null;
		}

		/// <summary>
		/// A character at its highest level and awakening, to preview a reward.
		/// </summary>
		public chara_t MakeMaxCharaData( int charaId )
		{
			return dd_DataPool.root.GetMaxCharaData( dd_DataPool.root.GetSDCharaData( charaId ) );
		}

		private static T[] Rotate<T>( int focus, T[] list )
		{
			T[] rotated = new T[list.Length];
			for( int i = 0; i < list.Length; i++ )
			{
				rotated[i] = list[( focus + i ) % list.Length];
			}
			return rotated;
		}
	}
}
