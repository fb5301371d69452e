/*
 * Checks that a stats table counts as a preflop chart when a full 5×5 block of cells holds text.
 */
using Xunit;
using ZenreVex.Model;

namespace CalsaLia.Tests.Model
{
    public class PreflopChartsDetectionTests
    {
        [Fact]
        public void AFilledFiveByFiveBlockOfTextCellsIsAChart()
        {
            var table = new StatsTable();
            for (int row = 0; row < 5; row++)
                for (int column = 0; column < 5; column++)
                    table.Cells.Add(new StatsTableCell { Row = row, Column = column, Content = new TextCellContent("AK") });

            Assert.True(PreflopChartsDetectionHelper.DetectPreflopChart(table));
            // Cells were added row by row, five per row, so index 12 is row 2, column 2, the
            // middle cell; whitespace there breaks the block.
            table.Cells[12].Content = new TextCellContent(" ");
            Assert.False(PreflopChartsDetectionHelper.DetectPreflopChart(table));
        }
    }
}
