/*
 * Plain settable trial data: an active flag, a manual-mining flag and the fractional days left.
 */
namespace ClientServerCommon
{
    public class PokerMasterTrialInfo
    {
        public bool IsActive { get; set; }

        public bool IsManualMiningAllowed { get; set; }

        public double DaysLeft { get; set; }
    }
}
