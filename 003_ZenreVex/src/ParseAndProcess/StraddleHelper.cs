using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public static class StraddleHelper
    {
        // True when a acts after b preflop; a straddler acts after the blinds.
        public static bool ActsLastPreflop(bool hasStraddle, PlayerInHand a, PlayerInHand b)
        {
            return a.Position.IsInPositionPreflop(b.Position, hasStraddle);
        }
    }
}
