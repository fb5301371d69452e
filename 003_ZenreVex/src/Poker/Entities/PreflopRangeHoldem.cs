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
        public int CellNmb;

        public override string ToString()
        {
            return DataView.PreflopDiagramHelper.GetCellName(CellNmb / 13, CellNmb % 13);
        }
    }
}
