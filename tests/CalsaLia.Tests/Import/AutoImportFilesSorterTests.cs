/*
 * Checks that AutoImportFilesSorter puts hand history files before tournament summaries.
 */
using System.Collections.Generic;
using ZenreVex.Import.AutoImport;
using Xunit;

namespace CalsaLia.Tests.Import
{
    public class AutoImportFilesSorterTests
    {
        [Fact]
        public void HandHistoriesComeBeforeTournamentSummaries()
        {
            var files = new List<string>
            {
                "hh/TS20200105 T2 No Limit Hold'em.txt", "hh/b.txt", "hh/a_summary.txt", "hh/HH20200105 T2 No Limit Hold'em.txt", "hh/TSlog.txt"
            };

            // TSlog.txt starts with TS yet sorts among the hand histories, so the prefix alone
            // doesn't mark a summary. Within each group the expected order follows ordinal string
            // comparison.
            files.Sort(new AutoImportFilesSorter());

            Assert.Equal(new[]
            {
                "hh/HH20200105 T2 No Limit Hold'em.txt", "hh/TSlog.txt", "hh/b.txt", "hh/TS20200105 T2 No Limit Hold'em.txt", "hh/a_summary.txt"
            }, files);
        }
    }
}
