namespace ZenreVex.Import
{
    /// <summary>
    /// What the imports are doing; the manual import sets its flag while it runs.
    /// </summary>
    public class ImportStateProvider
    {
        public bool IsManualImportRunning { get; set; }
    }
}
