using System.Windows;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer window's model; the HUD over the replayer is sized from the hand it shows.
    /// </summary>
    public class ReplayerViewModel
    {
        public ReplayerHandViewModel CurrentHand { get; set; }
    }

    public class ReplayerHandViewModel
    {
        public Size ReplayerSize { get; set; }
    }
}
