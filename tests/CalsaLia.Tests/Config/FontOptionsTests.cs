/*
 * Checks that FontOptions treats sizes within a tiny tolerance of the default as default, and that
 * Clone, CopyFrom and CopyTo each give options equal to the source.
 */
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.Config
{
    public class FontOptionsTests
    {
        [Fact]
        public void FontsWithAlmostTheSameSizeAreEqualAndCopiesTakeTheirValues()
        {
            Assert.True(FontOptions.Default.IsDefault());
            // A size 1e-7 away from 14 still counts as default, but 14.01 does not.
            Assert.True(new FontOptions { FontSize = 14.0000001, Foreground = "LightGray" }.IsDefault());
            Assert.False(new FontOptions { FontSize = 14.01, Foreground = "LightGray" }.IsDefault());

            var font = new FontOptions { FontSize = 12, Foreground = "Red", IsBold = true, IsUnderlined = true };
            var clone = font.Clone();
            var copy = new FontOptions();
            copy.CopyFrom(font);
            var copiedTo = new FontOptions();
            font.CopyTo(copiedTo);

            Assert.NotSame(font, clone);
            Assert.True(font.Equals(clone) && font.Equals(copy) && font.Equals(copiedTo));
            // The text form is foreground, then size, then each set style flag followed by a
            // semicolon.
            Assert.Equal("Red; 12; bold;underlined;", font.ToString());
        }
    }
}
