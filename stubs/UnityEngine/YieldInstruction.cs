// Stand-in for the Unity engine: what a coroutine can yield (YieldInstruction, WaitForSeconds, WaitForEndOfFrame).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
