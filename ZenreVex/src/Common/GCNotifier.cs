using System;
using System.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Watches garbage collection: every intervalSeconds it logs the collection counts and the
    /// memory in use, when a full (generation 2) collection has run since the last look.
    /// </summary>
    public class GCNotifier : IDisposable
    {
        private readonly GCLogger logger;
        private readonly Timer timer;
        private int lastGen2Count;

        public GCNotifier(GCLogger logger, int intervalSeconds)
        {
            this.logger = logger;
            lastGen2Count = GC.CollectionCount(2);
            timer = new Timer(Check, null, TimeSpan.FromSeconds(intervalSeconds), TimeSpan.FromSeconds(intervalSeconds));
        }

        private void Check(object state)
        {
            var gen2Count = GC.CollectionCount(2);
            if (gen2Count == lastGen2Count)
                return;
            lastGen2Count = gen2Count;
            logger.LogCollections(GC.CollectionCount(0), GC.CollectionCount(1), gen2Count, GC.GetTotalMemory(false));
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
