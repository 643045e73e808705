/*
 * Fills one comment balloon from a mugen_player_t: name and message labels, level and best floor
 * numbers drawn at depth 35, and a dd_CharacterSimple child under _goCharaPos when the player has
 * a leader character and a prefab is set.
 */
using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// A player's comment balloon in the endless dungeon lobby: leader, name, level, best floor
	/// and message.
	/// </summary>
	public class MugenComment : MonoBehaviour
	{
		public UILabel _labelName;
		public UILabel _labelMessage;
		public dd_Number _numLevel;
		public dd_Number _numFloor;
		public GameObject _goCharaPos;
		public GameObject _prefabCharaSimple;

		public void SetCommentData( mugen_player_t player )
		{
			_labelName.text = player.name;
			_labelMessage.text = player.message;
			_numLevel.UpdateNumber( player.level.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numLevel.UpdateDepth( 35 );
			_numFloor.UpdateNumber( player.floor.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numFloor.UpdateDepth( 35 );

			if( player.leader_chara != null && _prefabCharaSimple != null )
			{
				// A new child is added on every call; nothing here removes an earlier one.
				GameObject goChara = NGUITools.AddChild( _goCharaPos, _prefabCharaSimple );
				dd_CharacterSimple characterSimple = goChara.GetComponent<dd_CharacterSimple>();
				characterSimple.Initialize();
				characterSimple.SetCharaData( player.leader_chara );
			}
		}
	}
}
