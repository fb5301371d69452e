namespace ZenreVex.Import
{
    /// <summary>
    /// State of the automatic import of the poker clients' hand history files; the worker sets
    /// IsStarted while it watches them.
    /// </summary>
    public static class AutoImportWorker
    {
        public static bool IsStarted { get; set; }
    }
}
