using System;

namespace ZenreVex.Common
{
    public static class GCHelper
    {
        // A closed popup's views are let go at once rather than at some later collection.
        public static void CollectAndLog()
        {
            GC.Collect();
            new GCLogger().LogCollections(GC.CollectionCount(0), GC.CollectionCount(1), GC.CollectionCount(2), GC.GetTotalMemory(false));
        }
    }
}
