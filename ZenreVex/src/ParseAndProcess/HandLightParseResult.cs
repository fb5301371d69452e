using System.Text;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A hand ready to be stored: the parsed hand and its hand-history text.
    /// </summary>
    public class HandLightParseResult
    {
        public Hand Hand;

        public string HandHistory;

        public static HandLightParseResult FromLiveHand(Hand hand, StringBuilder hh)
        {
            return new HandLightParseResult { Hand = hand, HandHistory = hh.ToString() };
        }
    }
}
