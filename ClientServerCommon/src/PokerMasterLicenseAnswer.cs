/*
 * An answer that holds two optional signed records, a subscription and a trial. Each record is
 * opened on demand with the caller's RSA provider. Log opens both and writes one line per record
 * to a logging session, writing "none" where a record is absent.
 */
using System.Security.Cryptography;
using Gurock.SmartInspect;

namespace ClientServerCommon
{
    /// <summary>
    /// PokerMaster licence answer; each part is null when the user has none.
    /// </summary>
    public class PokerMasterLicenseAnswer : Answer
    {
        public SignedData SignedSubscriptionInfo { get; set; }

        public SignedData SignedTrialInfo { get; set; }

        public PokerMasterSubscriptionInfo PokerMasterSubscriptionInfo(RSACryptoServiceProvider decryptor)
        {
            // The null-conditional returns null for a missing record instead of opening it, so
            // callers must handle null.
            return SignedSubscriptionInfo?.Open<PokerMasterSubscriptionInfo>(decryptor);
        }

        public PokerMasterTrialInfo TrialInfo(RSACryptoServiceProvider decryptor)
        {
            return SignedTrialInfo?.Open<PokerMasterTrialInfo>(decryptor);
        }

        public void Log(Session session, RSACryptoServiceProvider decryptor)
        {
            var subscription = PokerMasterSubscriptionInfo(decryptor);
            var trial = TrialInfo(decryptor);
            // Both lines are always written, so the log also records when a part is missing.
            session.LogMessage(subscription == null
                ? "PokerMaster subscription: none"
                : $"PokerMaster subscription: active {subscription.IsActive}, hyper {subscription.IsHyper}, days left {subscription.DaysLeft}, NL max bb {subscription.NlCashMaxBb}, manual mining {subscription.IsManualMiningEnabled}, dynamics {subscription.IsDynamicsEnabled}");
            session.LogMessage(trial == null
                ? "PokerMaster trial: none"
                : $"PokerMaster trial: active {trial.IsActive}, days left {trial.DaysLeft}, manual mining {trial.IsManualMiningAllowed}");
        }
    }
}
