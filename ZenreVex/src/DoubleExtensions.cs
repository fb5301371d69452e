using System;
using System.Globalization;

namespace ZenreVex
{
    public static class DoubleExtensions
    {
        // Digits kept by RoundDeviation: enough for cents and pixels, few enough to drop the
        // error of floating-point sums and divisions (19.999999999999996 becomes 20).
        private const int DeviationDigits = 6;

        public static double Rounded(this double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static double RoundDeviation(this double value)
        {
            return Math.Round(value, DeviationDigits, MidpointRounding.AwayFromZero);
        }

        public static bool IsAlmostEqual(this double a, double b, double eps = 1e-6)
        {
            // a == b keeps equal infinities equal.
            return a == b || Math.Abs(a - b) < eps;
        }

        public static bool IsAlmostZero(this double value, double eps = 1e-6)
        {
            return Math.Abs(value) < eps;
        }

        public static string ToStringInv(this double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToInvariantString(this double value)
        {
            return value.ToStringInv();
        }

        // Bet and stack sizes in big blinds are shown with one decimal, as 2.5 bb.
        public static double RoundAmountInBb(this double value)
        {
            return value.Rounded(1);
        }
    }
}
