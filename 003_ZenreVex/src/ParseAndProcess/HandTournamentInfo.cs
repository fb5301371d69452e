namespace ZenreVex.ParseAndProcess
{
    public class HandTournamentInfo
    {
        public int TableSize;
        public double BuyIn;
        public bool IsDoubleOrNothing;
    }
}
