using System;

namespace ZenreVex.Poker
{
    // What a player's hand makes on a street: one made-hand bit (the strongest that uses a hole
    // card) plus any draw bits. HighCard (0) is "nothing", and in a filter cell "no condition".
    [Flags]
    public enum HandValues
    {
        HighCard = 0,
        BottomPair = 1 << 0,
        MiddlePair = 1 << 1,
        TopPair = 1 << 2,
        OverPair = 1 << 3,
        TwoPair = 1 << 4,
        Trips = 1 << 5,
        Set = 1 << 6,
        Straight = 1 << 7,
        Flush = 1 << 8,
        FullHouse = 1 << 9,
        Quads = 1 << 10,
        StraightFlush = 1 << 11,
        Gutshot = 1 << 12,
        StraightDraw = 1 << 13,
        BackdoorFlushDraw = 1 << 14,
        FlushDraw = 1 << 15,
        AceHighFlushDraw = 1 << 16
    }
}
