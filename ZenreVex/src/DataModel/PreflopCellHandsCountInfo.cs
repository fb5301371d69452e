/*
 * Pairs a preflop range cell with the number of hands that fell into it, plus a weighted count.
 */
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataModel
{
    public class PreflopCellHandsCountInfo
    {
        public int HandsCount;
        public PreflopRangeCellHoldem Cell;

        /// <summary>
        /// True for any positive count; zero means the cell is treated as having no hands.
        /// </summary>
        public bool HasHands { get { return HandsCount > 0; } }

        private readonly double _weightedHandsCount;
        public double WeightedHandsCount { get { return _weightedHandsCount; } }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Cell, HandsCount);
        }
    }
}
