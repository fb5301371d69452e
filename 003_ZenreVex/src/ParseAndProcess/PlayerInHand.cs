using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerInHand
    {
        public string Nickname;
        public double InitialStacksize;

        public bool PostedSmallBlindFirst;
        public bool PostedBigBlindFirst;
        public bool PostedStraddle;

        public PocketCards PocketCards { get; set; }

        public bool IsCardsKnown => PocketCards != null;
    }
}
