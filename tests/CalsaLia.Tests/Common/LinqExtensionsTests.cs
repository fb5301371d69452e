using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class LinqExtensionsTests
    {
        [Fact]
        public void GetCombo_GivesEveryKElementCombinationByPosition()
        {
            var combos = new List<int> { 9, 9, 4, 2 }.GetCombo(3).Select(c => string.Join(",", c)).ToList();

            Assert.Equal(new[] { "9,9,4", "9,9,2", "9,4,2", "9,4,2" }, combos);
            Assert.Empty(new List<int> { 9, 4 }.GetCombo(3));
        }

        [Theory]
        [InlineData(new[] { 5, 6, 8, 9 }, false, 5, 9)]
        [InlineData(new[] { 9, 7, 8, 6 }, true, 6, 9)]
        [InlineData(new[] { 2, 3, 3, 4 }, true, 2, 4)]
        public void IsInARowForDistinct_AndGetMinMax(int[] values, bool inARow, int expectedMin, int expectedMax)
        {
            var list = values.ToList();
            int min = 0, max = 0;

            list.GetMinMax(ref min, ref max);

            Assert.Equal(inARow, list.IsInARowForDistinct());
            Assert.Equal((expectedMin, expectedMax), (min, max));
        }
    }
}
