using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.Config
{
    public class FontOptionsTests
    {
        [Fact]
        public void FontsWithAlmostTheSameSizeAreEqual()
        {
            Assert.True(FontOptions.Default.IsDefault());
            Assert.True(new FontOptions { FontSize = 14.0000001, Foreground = "LightGray" }.IsDefault());
            Assert.False(new FontOptions { FontSize = 14.01, Foreground = "LightGray" }.IsDefault());
        }
    }
}
