/*
 * Per-seat totals for a hand; the final pot is all investments minus the uncalled bet, e.g.
 * 10+20+30−10 = 50.
 */
using ZenreVex.ParseAndProcess;
using System.Linq;

namespace ZenreVex.Live
{
    public class SummaryDataLive
    {
        public double[] Investments { get; set; }
        public double[] BetAmounts { get; set; }

        public double UncalledBet { get; set; }
        public int UncalledBetSeatNmb { get; set; }

        public double FinalPot
        {
            get { return Investments.Sum() - UncalledBet; }
        }
    }
}
