/*
 * A list entry that hides both the period and the detail button.
 */
using UnityEngine;


namespace EVVELIA
{
public class GachaListFriend : GachaListBase
{
	public override void SetData( gacha_t[] gachaList )
	{
	 	_isTerm 	= false;
	 	_isDetail	= false;

		base.SetData( gachaList );
	}
}

}
