/*
 * A list entry that shows the period and hides the detail button.
 */
using UnityEngine;


namespace EVVELIA
{
public class GachaListStepUp : GachaListBase
{
	public override void SetData( gacha_t[] gachaList )
	{
		_isTerm		= true;
		_isDetail	= false;

		base.SetData( gachaList );
	}
}

}
