/*
 * Scans the table once from each text cell, counting along the cell range that starts there until
 * the first blank or ignored cell.
 */
namespace ZenreVex.Model
{
    public class PreflopChartsDetectionHelper
    {
        /// <summary>
        /// A table counts as a chart when, from some text cell, the 5x5 block is filled (25 cells)
        /// or holds over 300 characters.
        /// </summary>
        public static bool DetectPreflopChart(StatsTable statsTable)
        {
            foreach (StatsTableCell cell in statsTable.Cells)
            {
                if (cell.Content is TextCellContent)
                {
                    int filledCellsCounter = 0, stringLengthCounter = 0;

                    foreach (StatsTableCell c in statsTable.GetCellsRange(cell.Column, cell.Row, 5, 5))
                    {
                        if (string.IsNullOrWhiteSpace((c.Content as TextCellContent)?.Text))
                            break;

                        if (c.DisplayOptions != null && c.DisplayOptions.IsIgnored)
                            break;

                        filledCellsCounter++;
                        // A cell with null text adds 0 to the length.
                        stringLengthCounter += c.TextContent?.Text?.Length ?? 0;
                    }

                    // Example: 12 cells averaging 26 characters give 312, which is over 300, so
                    // this counts as a chart without 25 filled cells.
                    if (filledCellsCounter >= 25 || stringLengthCounter > 300)
                        return true;
                }
            }

            return false;
        }
    }
}
