/*
 * Values start at 2 for Preflop, so default(Streets), which is 0, is none of the named streets.
 */
namespace ZenreVex.Poker
{
    public enum Streets
    {
        Preflop = 2,
        Flop = 3,
        Turn = 4,
        River = 5
    }
}
