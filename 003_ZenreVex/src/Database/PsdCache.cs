namespace ZenreVex.Database
{
    /// <summary>
    /// Cache of player statistics. Auto-imported hands change the statistics of their players,
    /// which the shutdown then waits to save.
    /// </summary>
    public class PsdCache
    {
        private volatile bool changedAfterAutoImport;

        public void OnHandsAutoImported()
        {
            changedAfterAutoImport = true;
        }

        public bool HasChangedAfterAutoImport()
        {
            return changedAfterAutoImport;
        }
    }
}
