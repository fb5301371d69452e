namespace ZenreVex.Common
{
    /// <summary>
    /// Writes what GCNotifier sees to the main log.
    /// </summary>
    public class GCLogger
    {
        public void LogCollections(int gen0, int gen1, int gen2, long totalMemoryBytes)
        {
            LogSessions.Main.LogMessage($"GC: gen0 {gen0}, gen1 {gen1}, gen2 {gen2} collections, {totalMemoryBytes / (1024 * 1024)} MB in use");
        }
    }
}
