using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Services;
using CalsaLiaLive.LiveActions;
using Newtonsoft.Json;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.PokerMaster;
using ZenreVex.PokerMaster.Helpers;
using static Common.Workflow;

namespace ZenreVex.Live
{
    public class LiveModule
    {
        // One hub per captured connection, keyed by the connection's log session.
        private readonly Dictionary<SessionAdvanced, PokerMasterLiveActionsHub> hubs = new Dictionary<SessionAdvanced, PokerMasterLiveActionsHub>();

        public void Initialize()
        {
            // The auto-import service is registered before the hub is created and started.
            RegisterInstance(new LiveAutoImportService());

            // The capture driver is checked, and installed if needed, before the hub starts
            // capturing.
            if (WinPCapInstallHelper.IsWinPCapInstalled())
            {
                LogSessions.Live.LogMessage("WinPCap is already installed.");
            }
            else
            {
                LogSessions.Live.LogMessage("WinPCap is not installed. Starting installation...");
                WinPCapInstallHelper.Install();
            }

            var sessionService = new PokerMasterSessionService(ConfigPokerMaster.I, new PokerMasterBodyDecryptor(), new PokerMasterLogger(LogSessions.PokerMaster));
            sessionService.BodyReceived += OnBodyReceived;
            RegisterInstance(sessionService);
            PokerMasterHub pokerMasterHub = new PokerMasterHub();
            // Start runs in the background so Initialize does not wait for it; a failed start is
            // logged. The hub is registered possibly before Start has finished.
            Task.Run(() => { pokerMasterHub.Start(); }).ContinueWith(t => LogSessions.Live.LogException("Failed to start the PokerMaster hub", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            RegisterInstance(pokerMasterHub);
        }

        // A body is the JSON of the current hand's LiveHandActions, sent again on each update. A
        // hand that fails is logged, and the capture goes on.
        private void OnBodyReceived(PacketReceivedEventArgs packet, string body)
        {
            var log = LogSessions.GetPokerMasterSession(packet);
            try
            {
                PokerMasterLiveActionsHub hub;
                lock (hubs)
                {
                    if (!hubs.TryGetValue(log, out hub))
                    {
                        hubs[log] = hub = new PokerMasterLiveActionsHub(new LiveActionsToHandConverter(), new WPNLiveHhConverter(ConfigPokerMaster.I.TableNamePrefix),
                            new LiveHhSaver { Directory = ConfigPokerMaster.I.HhDirectory }, new LiveActionPostProcessor(), log);
                    }
                }

                var liveHandActions = JsonConvert.DeserializeObject<LiveHandActions>(body, new LiveActionJsonConverter());
                hub.HandleLiveHandActions(liveHandActions, FindTable(liveHandActions));
            }
            catch (Exception e)
            {
                log.LogException("Failed to handle live hand", e);
            }
        }

        // The HUD gets a hand only where the licence allows it and its table window is found.
        private static IntPtr FindTable(LiveHandActions liveHandActions)
        {
            var subscriptionInfo = PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
            var trialInfo = PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.TrialInfo(LicenseProvider.Decryptor);
            if (!PokerMasterLicenseProvider.IsHudAllowed(liveHandActions, subscriptionInfo, trialInfo))
                return IntPtr.Zero;

            return new FindTableHelper().FindTable(ParseAndProcess.Hand.FromStartHandLive(liveHandActions.StartHandLive));
        }
    }
}
