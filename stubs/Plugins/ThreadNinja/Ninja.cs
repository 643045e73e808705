// Stand-in for CielaSpike Thread Ninja's Ninja: the two values a coroutine yields to change threads.
namespace CielaSpike
{
	public static class Ninja
	{
		// Yielded from the worker thread: the rest runs in the frame loop until JumpBack.
		public static readonly object JumpToUnity = new object();

		// Yielded from the frame loop: the rest runs on a worker thread until JumpToUnity.
		public static readonly object JumpBack = new object();
	}
}
