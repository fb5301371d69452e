/*
 * Shared Arial typefaces for drawing text, and a short form for large counts.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public static class FontProvider
    {
        public static readonly Typeface ArialTypeface = new Typeface("Arial");

        public static readonly Typeface ArialTypefaceBold = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
    }

    public static class BigNumberHelper
    {
        // 1234 gives "1.2k", 56789 "57k", 1234567 "1.2m".
        public static string GetFormatted(int value)
        {
            // Millions are tested first, so 1000000 becomes "1m" rather than "1000k".
            if (value >= 1000000)
                return Shorten(value / 1000000d) + "m";
            if (value >= 1000)
                return Shorten(value / 1000d) + "k";
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static string Shorten(double value)
        {
            // Values under 10 keep one decimal and larger ones are whole, so 56.789 gives 57; the
            // invariant culture always writes a dot.
            return (value < 10 ? System.Math.Round(value, 1) : System.Math.Round(value)).ToString(CultureInfo.InvariantCulture);
        }
    }
}
