/*
 * Made-hand categories, listed from the weakest to the strongest.
 */
namespace ZenreVex.Poker
{
    public enum PokerHands
    {
        HighCard,
        OnePair,
        TwoPair,
        ThreeOfAKind,
        Straight,
        Flush,
        FullHouse,
        FourOfAKind,
        StraightFlush
    }
}
