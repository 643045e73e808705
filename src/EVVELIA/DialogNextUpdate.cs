/*
 * A DialogBase subclass that adds only two label fields and inherits all its behaviour.
 */
using UnityEngine;

namespace EVVELIA
{
	public class DialogNextUpdate : DialogBase
	{
		public UILabel	_labeltitle;
		public UILabel	_labelmessage;
	}
}
