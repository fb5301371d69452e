namespace ZenreVex.Poker.Entities
{
    /// <summary>
    /// A set of hold'em starting hands on the 13x13 chart: a hand number is its cell, counted row by
    /// row from AA; above the diagonal the suited hands, below it the offsuit ones.
    /// </summary>
    public class PreflopRangeHoldem
    {
        public bool[] Range = new bool[169];

        public void AddHandNumber(int handNumber)
        {
            Range[handNumber] = true;
        }
    }

    public class PreflopRangeCellHoldem
    {
        private const string Ranks = "AKQJT98765432";

        public int CellNmb;

        public override string ToString()
        {
            int row = CellNmb / 13, column = CellNmb % 13;
            if (row == column)
                return $"{Ranks[row]}{Ranks[row]}";
            return row < column ? $"{Ranks[row]}{Ranks[column]}s" : $"{Ranks[column]}{Ranks[row]}o";
        }
    }
}
