// Stand-in for the Unity engine: Profiler (memory figures of the running .NET process).
namespace UnityEngine
{
	public static class Profiler
	{
		public static bool enabled;

		public static uint usedHeapSize { get { return (uint)System.GC.GetTotalMemory(false); } }
		public static uint GetMonoHeapSize() { return (uint)System.GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static uint GetMonoUsedSize() { return (uint)System.GC.GetTotalMemory(false); }
		public static uint GetTotalAllocatedMemory() { return (uint)System.GC.GetTotalMemory(false); }
		public static uint GetTotalReservedMemory() { return (uint)System.GC.GetGCMemoryInfo().TotalCommittedBytes; }
		public static uint GetTotalUnusedReservedMemory() { return GetTotalReservedMemory() - GetTotalAllocatedMemory(); }
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}
