using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets a tween's finish callback. A one-shot callback runs on the first finish only, so a
/// tween that is started again on the same object does not run it twice.
/// </summary>
public static class VGEventDelegate
{
	public static void Set( this List<EventDelegate> list, EventDelegate.Callback callback, bool oneShot = false )
	{
		if( oneShot == false )
		{
			EventDelegate.Set( list, callback );
			return;
		}

		bool done = false;
		EventDelegate.Set( list, delegate() {
			if( done )
				return;
			done = true;
			callback();
		} );
	}
}
