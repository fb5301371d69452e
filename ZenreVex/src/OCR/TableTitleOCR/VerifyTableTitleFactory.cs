using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.OCR.TableTitleOCR
{
    public static class VerifyTableTitleFactory
    {
        private static readonly VerifyTableTitle Verifier = new VerifyTableTitle();

        // Every room's titles are checked the same way.
        public static VerifyTableTitle GetVerifyTableTitle(Rooms room)
        {
            return Verifier;
        }
    }

    // Whether a table window's title belongs to a hand. A window keeps its old title for a moment
    // after it moves on (a fast-fold table, a tournament table change), so a title whose stakes are
    // not the hand's blinds is a title of another game.
    public class VerifyTableTitle
    {
        public bool IsHandTitle(TableTitleData titleData, Hand hand)
        {
            if (titleData == null)
                return false;

            // A title without stakes cannot be told apart and is taken as it is.
            return titleData.BBAmount <= 0
                   || (titleData.SBAmount.IsAlmostEqual(hand.SBAmount, 0.001) && titleData.BBAmount.IsAlmostEqual(hand.BBAmount, 0.001));
        }
    }
}
