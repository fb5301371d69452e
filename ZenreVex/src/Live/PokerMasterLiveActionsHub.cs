/*
 * Restricts the base hub's hand-history step by licence. When a hand ends, it reads the
 * subscription and trial info and hands over to the base step only when saving is allowed.
 * Otherwise it writes a single warning per hub instance, so a run of refused hands does not flood
 * the log. The HUD path in the base class is not affected.
 */
using CalsaLiaLive.HandHistoryConverter;
using CalsaLiaLive.LiveActions;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Live
{
    public class PokerMasterLiveActionsHub : LiveActionsHub
    {
        /// <summary>
        /// Set on the first refusal so the warning is written only once for this hub.
        /// </summary>
        private bool licenseWarningLogged;

        public PokerMasterLiveActionsHub(ILiveHandActionsConverter liveActionsConverter, ILiveActionHhConverter hhConverter, ILiveHandsSaver liveHandsSaver, ILiveActionPostProcessor postProcessor, SessionAdvanced log) : base(liveActionsConverter, hhConverter, liveHandsSaver, postProcessor, log)
        {
        }

        public override void AutoImportHh(LiveHandActions liveHandActions, ZenreVex.ParseAndProcess.Hand hand)
        {
            var subscriptionInfo = PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
            var trialInfo = PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.TrialInfo(LicenseProvider.Decryptor);
            if (PokerMasterLicenseProvider.IsHhSavingAllowed(liveHandActions, subscriptionInfo, trialInfo))
            {
                base.AutoImportHh(liveHandActions, hand);
            }
            else if (!licenseWarningLogged)
            {
                licenseWarningLogged = true;
                LogSessions.PokerMaster.LogWarning("PokerMaster hh wasn't saved because of license restrictions.");
            }
        }
    }
}
