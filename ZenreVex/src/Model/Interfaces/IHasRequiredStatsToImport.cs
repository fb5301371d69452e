using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    // Content whose built-in stats are computed while hands are imported.
    public interface IHasRequiredStatsToImport
    {
        IEnumerable<RequiredStats> GetRequiredStatsToImport();
    }
}
