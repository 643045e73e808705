using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// List screen of the player's characters (dd_Character cells) with the character sort.
	/// </summary>
	public class CharacterListBaseScreen : dd_ListScreen
	{
		public override void CreateScreen()
		{
			_listType = dd_ListScreen.LIST_TYPE.CHARA;
			base.CreateScreen();
		}

		/// <summary>
		/// Sort dialog listener: the dialog has already stored the chosen sort.
		/// </summary>
		public void OnReleaseSortDialgChara( GameObject go, string result )
		{
			if( _charaList == null || _charaList.Length == 0 )
			{
				return;
			}
			SortChara( dd_DataCommon.root._sortID );
		}
	}
}
