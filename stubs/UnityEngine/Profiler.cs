// Stand-in for the Unity engine: Profiler (memory figures of the running .NET process).
using System;

namespace UnityEngine
{
	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
		public static uint GetMonoHeapSize() { return (uint)GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static uint GetMonoUsedSize() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetTotalAllocatedMemory() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetTotalReservedMemory() { return (uint)GC.GetGCMemoryInfo().TotalCommittedBytes; }
		public static uint GetTotalUnusedReservedMemory() { return GetTotalReservedMemory() - Math.Min(GetTotalReservedMemory(), GetTotalAllocatedMemory()); }
	}
}
