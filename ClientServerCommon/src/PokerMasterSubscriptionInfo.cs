/*
 * Settable subscription flags and limits with no logic of their own; DaysLeft is a double, so it
 * can hold part of a day.
 */
namespace ClientServerCommon
{
    public class PokerMasterSubscriptionInfo
    {
        public bool IsActive { get; set; }

        public bool IsHyper { get; set; }

        public double DaysLeft { get; set; }

        // Largest big blind allowed; int.MaxValue means no limit.
        public int NlCashMaxBb { get; set; }

        public bool IsManualMiningEnabled { get; set; }

        public bool IsDynamicsEnabled { get; set; }
    }
}
