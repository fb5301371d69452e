/*
 * Wraps the PokerHands less-than and greater-or-equal operators as extension methods callable by
 * name.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    public static class PokerHandsExtensions
    {
        public static bool LessThen(this PokerHands hand, PokerHands handToCompare)
        {
            return hand < handToCompare;
        }

        public static bool MoreOrEqualThen(this PokerHands hand, PokerHands handToCompare)
        {
            return hand >= handToCompare;
        }
    }
}
