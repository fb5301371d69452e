/*
 * Builds preflop diagram cells with the default ConfigPreflopDiagram and checks their raise and
 * call colours, their cell kind and their hand counts.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex.Config;
using ZenreVex.DataView;

namespace CalsaLia.Tests.Config
{
    public class PreflopDiagramCellTests
    {
        // Default colour ranges: below 50% of the average, 50-150%, above 150%.
        [Fact]
        public void CellTakesTheColourOfItsHandsPerCombinationAgainstTheAverage()
        {
            var config = new ConfigPreflopDiagram();
            var size = new PreflopDiagramSize(0, 260);
            var fourHands = new List<int> { 1, 2, 3, 4 };

            // AKs (row 0, column 1) has 4 combinations, AKo (row 1, column 0) 12; the averages are
            // 0.5 raises and 1 call per combination.
            var suited = new PreflopDiagramCellRenderData(1, new List<int> { 9 }, fourHands, 0.5, 1, true, null, true, size, config);
            var offsuit = new PreflopDiagramCellRenderData(13, new List<int>(), fourHands, 0.5, 1, true, null, true, size, config);

            // AKs has 4 raise hands over 4 combinations, 1 per combination, which is 200% of the
            // 0.5 average and falls in the third range. Its one call over 4 combinations is 0.25,
            // 25% of the average of 1, so it falls in the first range.
            Assert.Equal(config.RaiseColorRanges[2].Color, suited.RaiseColor);
            Assert.Equal(config.CallColorRanges[0].Color, suited.CallColor);
            Assert.True(suited.IsDoubleCell);
            Assert.Equal("4", suited.RaiseHandsCountString);
            // AKo has 4 raise hands over 12 combinations, about 0.33, which is 67% of 0.5 and
            // falls in the middle range. It has no call hands, so it gets no call colour and is
            // raise-only.
            Assert.Equal(config.RaiseColorRanges[1].Color, offsuit.RaiseColor);
            Assert.Null(offsuit.CallColor);
            Assert.True(offsuit.IsRaiseOnlyCell);

            var single = new PreflopDiagramCellRenderData(1, new List<int> { 9 }, fourHands, 0.5, 1, true, null, false, size, config);
            Assert.False(single.IsDoubleCell);
            Assert.Equal(4, single.BaseFilterHandsCount);
        }
    }
}
