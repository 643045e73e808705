using UnityEngine;

namespace EVVELIA
{
	/// <summary>
	/// Types a message into the UILabel on the same object at charsPerSecond, then calls the
	/// listener once and removes itself.
	/// </summary>
	public class dd_TypewriterEffect : MonoBehaviour
	{
		public int charsPerSecond = 20;

		private UILabel _label;
		private string _message = string.Empty;
		private int _offset;
		private float _nextChar;
		private System.Action<string> _listener;

		public void SetMessage( string message )
		{
			_label = GetComponent<UILabel>();
			_message = ( message == null ) ? string.Empty : message;
			_offset = 0;
			_nextChar = 0f;
			_label.text = string.Empty;
		}

		public void SetListener( System.Action<string> listener )
		{
			_listener = listener;
		}

		void Update()
		{
			if( _label == null )
				return;

			if( _offset < _message.Length )
			{
				if( _nextChar <= Time.time )
				{
					charsPerSecond = Mathf.Max( 1, charsPerSecond );
					_offset++;
					_nextChar = Time.time + 1f / charsPerSecond;
					_label.text = _message.Substring( 0, _offset );
				}
				return;
			}

			_label = null;
			Destroy( this );
			if( _listener != null )
				_listener( "FinishMessage" );
		}
	}
}
