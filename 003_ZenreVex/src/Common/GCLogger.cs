using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    // Writes the garbage-collection figures that GCNotifier gathers into their own log session.
    public class GCLogger
    {
        private readonly SessionAdvanced _log = new SessionAdvanced(SiAuto.Si, "GC");

        public void LogCollections(int gen0, int gen1, int gen2, long totalMemory)
        {
            _log.LogMessage($"GC collections: gen0={gen0}, gen1={gen1}, gen2={gen2}, memory={totalMemory / (1024 * 1024)} MB");
        }
    }
}
