namespace ZenreVex.DataView
{
    // The 13x13 preflop chart: rows and columns run from aces to deuces; a pair stands on the
    // diagonal, suited hands above it and offsuit hands below.
    public static class PreflopDiagramHelper
    {
        public const string Ranks = "AKQJT98765432";

        public static int GetCellNmb(int row, int column)
        {
            return row * 13 + column;
        }

        // Combinations of the cell's hand: 6 for a pair, 4 suited, 12 offsuit.
        public static int GetCellWeight(int cellNmb)
        {
            int row = cellNmb / 13, column = cellNmb % 13;
            return row == column ? 6 : row < column ? 4 : 12;
        }

        public static string GetCellName(int row, int column)
        {
            if (row == column)
                return $"{Ranks[row]}{Ranks[column]}";
            return row < column ? $"{Ranks[row]}{Ranks[column]}s" : $"{Ranks[column]}{Ranks[row]}o";
        }
    }
}
