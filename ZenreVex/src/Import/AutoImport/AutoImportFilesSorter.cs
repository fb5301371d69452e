using System.Collections.Generic;
using Common;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Import.AutoImport;

/// <summary>
/// Provides sorting logic for auto import files.
/// </summary>
public class AutoImportFilesSorter : IComparer<string>
{
    /// <summary>
    /// Compare two files. If both or neither are tournament summaries, the paths are compared ordinally.
    /// Otherwise the file that is not a tournament summary will be placed first.
    /// </summary>
    /// <param name="x">The first file to compare.</param>
    /// <param name="y">The second file to compare.</param>
    /// <returns>1 if only x is a tournament summary, -1 if only y is a tournament summary, otherwise the ordinal comparison of x and y.</returns>
    public int Compare(string x, string y)
    {
        bool xTournamentSummary = TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(x));
        bool yTournamentSummary = TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(y));

        // Summaries sort after all other files, so hand histories are imported before the
        // summaries that refer to them. Only the file name decides which group a path is in.
        if (xTournamentSummary != yTournamentSummary)
            return xTournamentSummary ? 1 : -1;

        // Within a group the full paths are compared ordinally, which is culture-independent and
        // case-sensitive.
        return string.CompareOrdinal(x, y);
    }
}
