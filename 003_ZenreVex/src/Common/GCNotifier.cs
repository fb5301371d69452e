using System;
using ZenreVex.Common;

namespace Common
{
    // Learns of every garbage collection through a sentinel object that is collected each time
    // and re-creates itself from its finalizer; every n-th collection is logged.
    public class GCNotifier : IDisposable
    {
        private readonly GCLogger _logger;
        private readonly int _n;
        private int _collections;
        private volatile bool _isDisposed;

        public GCNotifier(GCLogger logger, int n)
        {
            _logger = logger;
            _n = n;
            new Sentinel(this);
        }

        private void OnCollected()
        {
            if (++_collections % _n == 0)
                _logger.LogCollections(GC.CollectionCount(0), GC.CollectionCount(1), GC.CollectionCount(2), GC.GetTotalMemory(false));
        }

        public void Dispose()
        {
            _isDisposed = true;
        }

        private class Sentinel
        {
            private readonly GCNotifier _owner;

            public Sentinel(GCNotifier owner)
            {
                _owner = owner;
            }

            ~Sentinel()
            {
                if (_owner._isDisposed || Environment.HasShutdownStarted)
                    return;

                _owner.OnCollected();
                new Sentinel(_owner);
            }
        }
    }
}
