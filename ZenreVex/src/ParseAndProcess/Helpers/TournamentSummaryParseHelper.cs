using System;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public static class TournamentSummaryParseHelper
    {
        // Tells tournament summaries from hand histories by the file name the room gives them:
        // PokerStars starts a summary with "TS" and the date ("TS20200105 T1234 ..."), the other
        // rooms put "summary" in the name.
        public static bool IsTournamentSummary(string fileName)
        {
            return fileName.Length > 2 && fileName.StartsWith("TS", StringComparison.Ordinal) && char.IsDigit(fileName[2])
                   || fileName.IndexOf("summary", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
