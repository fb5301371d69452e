namespace CalsaLiaLive.LiveActions
{
    // Seats count from 1.
    public class PlayerSeatInfoLive
    {
        public int SeatNmb { get; set; }
        public string Nickname { get; set; }
        public double Stacksize { get; set; }
        public bool IsHero { get; set; }

        public bool IsDealer { get; set; }
        public bool PostedSmallBlind { get; set; }
        public bool PostedBigBlind { get; set; }
        public bool PostedStraddle { get; set; }

        // The cards one after another, e.g. "AhJs"; null while unknown.
        public string PocketCards { get; set; }
    }
}
