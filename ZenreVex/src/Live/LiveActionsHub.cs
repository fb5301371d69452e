/*
 * Takes each update of a live hand, turns it into a Hand for the HUD and, once the hand has ended,
 * builds hand-history text that is logged, saved and passed to auto-import. HandleLiveHandActions
 * drives that path and calls AutoImportHh last; it is virtual, so a subclass can gate the history
 * step. The import service and HUD manager come from Workflow, so they must be registered before a
 * hub is built.
 */
using System;
using Common;
using Gurock.SmartInspect;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Import;
using ZenreVex.Hud;
using CalsaLiaLive.HandHistoryConverter;
using CalsaLiaLive.LiveActions;
using StringBuilder = System.Text.StringBuilder;

namespace ZenreVex.Live
{
    public partial class LiveActionsHub
    {
        private readonly ILiveHandActionsConverter liveActionsConverter;

        private readonly ILiveActionHhConverter hhConverter;

        private readonly ILiveHandsSaver liveHandsSaver;

        private readonly ILiveActionPostProcessor postProcessor;

        private readonly SessionAdvanced log;

        private readonly LiveAutoImportService liveAutoImportService;

        private readonly HudManager hudManager;

        public LiveActionsHub(ILiveHandActionsConverter liveActionsConverter, ILiveActionHhConverter hhConverter, ILiveHandsSaver liveHandsSaver, ILiveActionPostProcessor postProcessor, SessionAdvanced log)
        {
            this.liveActionsConverter = liveActionsConverter;
            this.hhConverter = hhConverter;
            this.liveHandsSaver = liveHandsSaver;
            this.postProcessor = postProcessor;
            this.log = log;
            liveAutoImportService = Workflow.Get<LiveAutoImportService>();
            hudManager = Workflow.Get<HudManager>();
        }

        public void HandleLiveHandActions(LiveHandActions liveHandActions, IntPtr tableHwnd)
        {
            // With no post-processor the null-conditional gives null and the throw below fires, so
            // one is needed in practice.
            liveHandActions = postProcessor?.Process(liveHandActions);
            if (liveHandActions == null)
            {
                throw new System.InvalidOperationException("Post processed liva actions can't be null");
            }
            log.LogString("ConvertedActions", JsonHelper.ToJson(liveHandActions));
            // A null Hand ends handling quietly, with no HUD update and no history for this
            // update.
            ZenreVex.ParseAndProcess.Hand hand = liveActionsConverter.Convert(liveHandActions);
            if (hand == null)
            {
                return;
            }
            hand.TableHwnd = tableHwnd;
            // The HUD is shown only when a table window was found, and its failures are only
            // logged, so the history step still runs.
            if (tableHwnd != IntPtr.Zero)
            {
                try
                {
                    hudManager.OnLiveHandReceived(hand);
                }
                catch (Exception ex)
                {
                    log?.LogException("Failed to show HUD on live action", ex);
                }
            }
            // Updates of a hand still in play stop here, so history is built only once the hand is
            // marked ended.
            if (!liveHandActions.IsEnded)
            {
                return;
            }
            AutoImportHh(liveHandActions, hand);
        }

        public virtual void AutoImportHh(LiveHandActions liveHandActions, ZenreVex.ParseAndProcess.Hand hand)
        {
            // A missing converter, or one that returns null, skips logging, saving and import
            // alike.
            StringBuilder stringBuilder = hhConverter?.Convert(liveHandActions);
            if (stringBuilder == null)
            {
                return;
            }
            string text = stringBuilder.ToString();
            // Stored on the hand before saving and import, so the import sees the same text that
            // was logged.
            hand.HHString = text;
            log?.LogString(string.Format("HH #{0}", liveHandActions.GameNumber), text);
            liveHandsSaver?.SaveLiveHh(text, hand.DatePlayed, hand.TableName, hand.Room.ToString());
            liveAutoImportService?.ImportLiveHand(text, hand, liveHandActions);
        }
    }
}
