namespace ZenreVex.Poker.PokerDatabase
{
    /// <summary>
    /// A player's base statistics as a poker database keeps them; no reader takes values from it yet.
    /// </summary>
    public class BaseStats
    {
    }
}
