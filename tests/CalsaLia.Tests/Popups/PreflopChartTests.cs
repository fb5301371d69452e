using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Config;
using ZenreVex.DataView;

namespace CalsaLia.Tests.Popups
{
    public class PreflopChartTests
    {
        // A cell of the preflop stat popup's chart (PreflopStatPopupView).
        [Fact]
        public void Cell_ListsItsHandsAndShortensLargeCounts()
        {
            var size = new PreflopDiagramSize(0, 260);
            var thousand = Enumerable.Range(0, 1000).ToList();
            var cell = new PreflopDiagramCellRenderData(14, new List<int> { 3 }, new List<int> { 1, 2 }, 1, 1, true, null, false, size, new ConfigPreflopDiagram());
            var crowded = new PreflopDiagramCellRenderData(14, thousand, new List<int> { 1 }, 1, 1, true, null, true, size, new ConfigPreflopDiagram());

            Assert.Equal(new[] { 3, 1, 2 }, cell.GetAllHandsIds());
            Assert.Equal((1, 1, 2), (cell.Row, cell.Column, cell.BaseFilterHandsCount));
            Assert.Equal(("∞", "1", 1001), (crowded.CallHandsCountString, crowded.RaiseHandsCountString, crowded.BaseFilterHandsCount));
        }
    }
}
