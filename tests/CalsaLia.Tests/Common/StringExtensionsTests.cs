using Common;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class StringExtensionsTests
    {
        [Theory]
        [InlineData("AhKs", "Ah Ks")]
        [InlineData("Ah7c2d", "Ah 7c 2d")]
        [InlineData("", "")]
        public void SplitCards_SeparatesTwoCharacterCards(string cards, string expected)
        {
            Assert.Equal(expected, cards.SplitCards(" "));
        }

        [Theory]
        [InlineData("VPIP [ BTN; 2bb+]", 0, " BTN; 2bb+")]
        [InlineData("A [x] B [y]", 4, "y")]
        [InlineData("VPIP", 0, null)]
        [InlineData("VPIP [BTN", 0, null)]
        public void BetweenFirstAndNext_IsNullWhenNotFound(string s, int startIndex, string expected)
        {
            Assert.Equal(expected, StringExtensions.BetweenFirstAndNext(s, "[", "]", startIndex));
        }
    }
}
