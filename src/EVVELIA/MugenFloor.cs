using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// One floor panel of the endless dungeon lobby: the floor that can be started, the items it
	/// gives, and the friends who got there since the floor before it.
	/// </summary>
	public class MugenFloor : MonoBehaviour
	{
		public dd_Number _numFloor;
		public GameObject _goFriend;
		/// <summary> Dotted line to the next floor.</summary>
		public GameObject _goTenTen;

		private mugen_floor_t _floorData;
		private mugen_player_t[] _players;

		public void Initialize( mugen_floor_t floorData, mugen_player_t[] players )
		{
			_floorData = floorData;
			_players = ( players != null ) ? players : new mugen_player_t[0];

			_numFloor.UpdateNumber( _floorData.floor.ToString(), dd_Number.NumberColor.FLOOR, false );
			_numFloor.UpdateDepth( 35 );
			_goFriend.SetActive( _players.Length > 0 );
			_goTenTen.SetActive( true );
		}

		public int GetFloor()
		{
			return _floorData.floor;
		}

		public string[] GetItemList()
		{
			return ( _floorData.item != null ) ? _floorData.item : new string[0];
		}

		/// <summary>
		/// The friend shown for this floor: the one who went deepest, then the best score; null
		/// when no friend got here.
		/// </summary>
		public mugen_player_t GetViewFriend()
		{
			mugen_player_t view = null;
			foreach( mugen_player_t player in _players )
			{
				if( view == null || player.floor > view.floor || ( player.floor == view.floor && player.score > view.score ) )
				{
					view = player;
				}
			}
			return view;
		}
	}
}
