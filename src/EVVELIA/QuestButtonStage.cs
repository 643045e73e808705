using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// One stage (or endless floor) button of the quest list: name, AP cost, NEW and CLEAR marks.
	/// </summary>
	public class QuestButtonStage : MonoBehaviour
	{
		public UILabel _labelName;
		public dd_Number _numAp;
		public GameObject _goNew;
		public GameObject _goClear;
		public UISprite _spriteBg;

		private DungeonDataSet _dungeonData;

		/// <summary>
		/// depth is the start of this button's own depth range above the list panel.
		/// </summary>
		public void Initialize( int depth )
		{
			_goNew.SetActive( false );
			_goClear.SetActive( false );

			if( _spriteBg != null )
			{
				_spriteBg.depth = depth;
			}
			_labelName.depth = depth + 2;
			_numAp.UpdateNumber( "0", dd_Number.NumberColor.BASECOLOR, false );
			_numAp.UpdateDepth( depth + 3 );
			_dungeonData = null;
		}

		/// <summary>
		/// Shows the stage: never entered (status 0) is NEW, a positive status is CLEAR.
		/// </summary>
		public void UpdateStage( DungeonDataSet dungeonData )
		{
			_dungeonData = dungeonData;

			UpdateName( dungeonData._sdDungeon.stagename );
			_numAp.UpdateNumber( dungeonData._sdDungeon.consumeap.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numAp.UpdateDepth( _labelName.depth + 1 );

			int status = ( dungeonData._available != null ) ? dungeonData._available.status : 0;
			UpdateNewActive( status == 0 );
			UpdateClearActive( status > 0 );
		}

		public void UpdateName( string name )
		{
			_labelName.text = name;
		}

		public void UpdateNewActive( bool active )
		{
			_goNew.SetActive( active );
		}

		public void UpdateClearActive( bool active )
		{
			_goClear.SetActive( active );
		}

		public void UpdateButton( bool isEnabled )
		{
			UIButton button = GetComponent<UIButton>();
			if( button != null )
			{
				button.isEnabled = isEnabled;
			}
		}

		/// <summary>
		/// True when the stage can start: it needs no key item, or enough of it is held
		/// (the price is the number of keys used).
		/// </summary>
		public bool CheckStageItem()
		{
			if( _dungeonData == null )
			{
				return true;
			}
			string useItem = _dungeonData._sdDungeon.use_item;
			if( string.IsNullOrEmpty( useItem ) )
			{
				return true;
			}
			return dd_DataPool.root.GetItemNum( useItem ) >= _dungeonData._sdDungeon.price;
		}
	}
}
