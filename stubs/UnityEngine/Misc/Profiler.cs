// Stand-in for Unity 4's Profiler memory getters, filled from the .NET garbage collector and the
// process: managed bytes in use, managed heap size, committed GC memory and the working set.
using System;

namespace UnityEngine
{
	public static class Profiler
	{
		static uint Clip(long bytes)
		{
			return (uint)Math.Min(bytes, uint.MaxValue);
		}

		/// <summary>Bytes of live managed objects.</summary>
		public static uint GetMonoUsedSize()
		{
			return Clip(GC.GetTotalMemory(false));
		}

		/// <summary>Size of the managed heap (at least the bytes in use).</summary>
		public static uint GetMonoHeapSize()
		{
			return Clip(Math.Max(GC.GetTotalMemory(false), GC.GetGCMemoryInfo().HeapSizeBytes));
		}

		/// <summary>Memory the garbage collector has committed (at least the heap size).</summary>
		public static uint GetTotalAllocatedMemory()
		{
			GCMemoryInfo info = GC.GetGCMemoryInfo();
			return Clip(Math.Max(Math.Max(GC.GetTotalMemory(false), info.HeapSizeBytes), info.TotalCommittedBytes));
		}

		/// <summary>Memory the process holds (at least the allocated memory).</summary>
		public static uint GetTotalReservedMemory()
		{
			return Clip(Math.Max(Environment.WorkingSet, GetTotalAllocatedMemory()));
		}
	}
}
