namespace ZenreVex.Live.Entities
{
    // A seat as the table shows it during a street: what it has bet on the street and whether it
    // has folded.
    public class SeatStateLive
    {
        public int SeatNmb { get; set; }
        public double BetAmount { get; set; }
        public bool IsFolded { get; set; }
        public ActionDataLive LastAction { get; set; }
    }
}
