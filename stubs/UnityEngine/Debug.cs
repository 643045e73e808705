// Stand-in for the Unity engine: Debug, logging to the console (safe from any thread).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object _lock = new object();

		// A release player.
		public static bool isDebugBuild { get { return false; } }

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (_lock) Console.Out.WriteLine(prefix + text);
		}

		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// Each overload that takes a context ignores it here; Unity uses the context to point at
		/// that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogError(object message, Object context) { Write("[Error] ", message); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			System.Threading.Interlocked.Increment(ref EngineLoop._exceptionCount);
			Write("[Exception] ", exception);
		}
	}
}
