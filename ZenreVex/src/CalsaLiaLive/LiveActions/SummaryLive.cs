using System.Collections.Generic;
using System.Linq;

namespace CalsaLiaLive.LiveActions
{
    // The end of a hand: what each seat got back or won, and the pot without the returned bets.
    public class SummaryLive : ILiveAction
    {
        public List<SummaryPlayerInfoLive> SummaryPlayerInfos { get; set; } = new List<SummaryPlayerInfoLive>();
        public double FinalPot { get; set; }

        public SummaryPlayerInfoLive FindPlayerInfo(int seatNmb) => SummaryPlayerInfos.FirstOrDefault(x => x.SeatNmb == seatNmb);
    }

    public class SummaryPlayerInfoLive
    {
        public int SeatNmb { get; set; }
        public string ShownCards { get; set; }
        public double? ReturnedBet { get; set; }
        public double? PotWon { get; set; }
    }
}
