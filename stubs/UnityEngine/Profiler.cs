// Stand-in for UnityEngine.Profiler: the memory figures the debug panel shows, read from this process's managed heap.
using System;

namespace UnityEngine
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemory() { return Environment.WorkingSet; }
        public static long GetTotalUnusedReservedMemory() { return Math.Max(0L, Environment.WorkingSet - GC.GetTotalMemory(false)); }
        public static long GetMonoHeapSize() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetMonoUsedSize() { return GC.GetTotalMemory(false); }
    }
}
