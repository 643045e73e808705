/*
 * Holds a gauge value in the 0 to 1 range, mirrors it on a progress bar, and reports whether it is
 * full.
 */
using UnityEngine;

namespace DD
{
	public class BerserkGauge : MonoBehaviour
	{
		public UIProgressBar	_barGauge;

		float	_nowNum	= 0.0f;

		public BerserkGauge()
		{
		}

		public void	AddGauge( float addPoint )
		{
			_nowNum	+= addPoint;
			if ( _nowNum >= 1.0f )
			{
				_nowNum	= 1.0f;
			}
			else
			if ( _nowNum <= 0.0f )
			{
				_nowNum	= 0.0f;
			}

			_barGauge.value	= _nowNum;
		}

		public void	SetGauge( float setPoint )
		{
			// Only negatives are clamped here; values above 1 are kept, unlike in AddGauge.
			if ( setPoint < 0.0f )
			{
				setPoint	= 0.0f;
			}

			_nowNum				= setPoint;
			_barGauge.value		= setPoint;
		}

		public float	GetGauge()
		{
			return	_nowNum;
		}

		public BerserkMain._BUTTON_TYPE	GetButtonType()
		{
			if ( _nowNum >= 1.0f )
			{
				return	BerserkMain._BUTTON_TYPE.MAX;
			}

			return	BerserkMain._BUTTON_TYPE.NOT_USE;
		}
	}
}
