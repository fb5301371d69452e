namespace ZenreVex.ParseAndProcess
{
    public class HandTournamentInfo
    {
        public int TableSize;
        public bool IsDoubleOrNothing;
    }
}
