using ZenreVex;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class DoubleExtensionsTests
    {
        [Theory]
        [InlineData(12.5, 0, 13)]
        [InlineData(-0.125, 2, -0.13)]
        [InlineData(2.0 / 3, 2, 0.67)]
        public void Rounded_RoundsMidpointsAwayFromZero(double value, int digits, double expected)
        {
            Assert.Equal(expected, DoubleExtensions.Rounded(value, digits));
        }

        [Theory]
        [InlineData(0.1 + 0.2, 0.3)]
        [InlineData(2000 / 100.000000000001, 20)]
        [InlineData(12.5, 12.5)]
        [InlineData(1.0 / 3 * 3 * 40.04, 40.04)]
        public void RoundDeviation_DropsFloatingPointError(double value, double expected)
        {
            Assert.Equal(expected, DoubleExtensions.RoundDeviation(value));
        }
    }
}
