using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// One row of the orb exchange: the item or character given, how many, the orb price and how
	/// many exchanges are left.
	/// </summary>
	public class ButtonExchange : MonoBehaviour
	{
		public UILabel _labelName;
		public dd_Number _numOrb;
		public dd_Number _numItem;
		public dd_Number _numLimit;
		public GameObject _goLimit;
		public dd_WeaponIcon _icon;
		public GameObject _goMask;

		public void SetExchange( staticdata.exchange exchange )
		{
			_labelName.text = exchange.name;
			_numOrb.UpdateNumber( exchange.orb_num.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numOrb.UpdateDepth( 35 );
			_numItem.UpdateNumber( "x" + exchange.num.ToString(), dd_Number.NumberColor.BASECOLOR, false );
			_numItem.UpdateDepth( 35 );

			// A negative limit means the exchange has no limit.
			_goLimit.SetActive( exchange.limit_num >= 0 );
			if( exchange.limit_num >= 0 )
			{
				_numLimit.UpdateNumber( exchange.limit_num.ToString(), dd_Number.NumberColor.BASECOLOR, false );
				_numLimit.UpdateDepth( 35 );
			}

			_icon.Initialize();
			_icon.SetStrId( exchange.item_id );
			SetMask( false );
		}

		public void SetMask( bool active )
		{
			_goMask.SetActive( active );
		}
	}
}
