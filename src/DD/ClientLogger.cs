/*
 * Writes battle log lines straight to the Unity console, keeping no text to clear or dump.
 */
using UnityEngine;

namespace DD
{
	public class ClientLogger : DDBattle.ILogger
	{
		public ClientLogger()
		{
		}

		public void	Clear()
		{
		}

		public void	Log( string s )
		{
			Debug.Log( s );
		}

		public string	DumpAndFlush()
		{
			return	"Read the console";
		}
	}
}
