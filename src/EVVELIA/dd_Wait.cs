using UnityEngine;
using System.Collections;

namespace EVVELIA
{
	/// <summary>
	/// Calls back once after a delay, then removes itself; each SetWait call is its own component.
	/// </summary>
	public class dd_Wait : MonoBehaviour
	{
		private System.Action<string> _listener;

		public void SetWait( float sec, System.Action<string> listener )
		{
			_listener = listener;
			StartCoroutine( Wait( sec ) );
		}

		IEnumerator Wait( float sec )
		{
			yield return new WaitForSeconds( sec );

			// The component is removed before the callback, because the callback often adds the
			// next dd_Wait to the same object.
			Destroy( this );
			if( _listener != null )
				_listener( "WaitFinish" );
		}
	}
}
