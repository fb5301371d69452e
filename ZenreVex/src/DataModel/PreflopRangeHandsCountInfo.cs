/*
 * Summarizes preflop range cells: whether any cell holds hands, and the average weighted count
 * over all cells.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataModel
{
    public class PreflopRangeHandsCountInfo
    {
        public List<PreflopCellHandsCountInfo> Cells;
        private readonly bool _isEmpty;
        private readonly double _averageWeightedCellCount;

        public PreflopRangeHandsCountInfo(List<PreflopCellHandsCountInfo> cells)
        {
            Cells = cells;
            // Empty cells add nothing to the sum but still count in the divisor: weights 2 and 4
            // plus two empty cells give 6 / 4 = 1.5. An empty list gives 0 / 0 = NaN.
            _averageWeightedCellCount = cells.Where(x => x.HasHands).Sum(x => x.WeightedHandsCount) / cells.Count;
            _isEmpty = cells.All(x => !x.HasHands);
        }

        public bool IsEmpty { get { return _isEmpty; } }
        public double AverageWeightedCellCount { get { return _averageWeightedCellCount; } }
    }
}
