using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    // A row of the replayer's hand list: the pot, the showdown and how the hero played and fared.
    public class ReplayerHandListItem
    {
        public Hand Hand { get; set; }

        public long GameNumber => Hand.GameNumber;

        public double FinalPot { get; set; }

        public bool HasShowdown { get; set; }

        public bool HeroDidVpip { get; set; }

        public double HeroAmountWon { get; set; }
    }
}
