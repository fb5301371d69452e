namespace ZenreVex.Poker
{
    // 0 stays free: it is read as "any room".
    public enum Rooms
    {
        PokerStars = 1,
        PartyPoker,
        Pacific,
        IPoker,
        WinningPokerNetwork,
        Winamax,
        PokerMaster
    }
}
