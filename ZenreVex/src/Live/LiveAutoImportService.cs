/*
 * Imports one finished live hand through the shared auto-import helper, unless a manual import is
 * running, and logs or throws depending on the reported count.
 */
using System;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using CalsaLiaLive.LiveActions;

namespace ZenreVex.Live
{
    public class LiveAutoImportService
    {
        private readonly ImportStateProvider importStateProvider;

        private readonly AutoImportHelper autoImportHelper;

        /// <summary>
        /// Both collaborators are looked up from Workflow once, here, and reused for every later
        /// import.
        /// </summary>
        public LiveAutoImportService()
        {
            importStateProvider = Workflow.Get<ImportStateProvider>();
            autoImportHelper = Workflow.Get<AutoImportHelper>();
        }

        public void ImportLiveHand(string hh, ZenreVex.ParseAndProcess.Hand hand, LiveHandActions liveActions)
        {
            // Live hands are dropped rather than queued while a manual import runs.
            if (importStateProvider.IsManualImportRunning)
            {
                LogSessions.Live.LogMessage("Live hand auto import skipped because manual import is running");
                return;
            }
            // The hand text is wrapped in a new StringBuilder and joined with the converted hand
            // into one parse result, passed as a one-item sequence.
            int importedCount = autoImportHelper.ImportNewHands(ZenreVex.ParseAndProcess.HandLightParseResult.FromLiveHand(hand, new StringBuilder(hh)).ToIEnumerableWithSingleItem());
            // A count of one means success and a count of zero throws. Any other count neither
            // logs nor throws.
            if (importedCount == 1)
            {
                LogSessions.Live.LogMessage(string.Format("Live hand #{0} successfully autoimported", liveActions.GameNumber));
                return;
            }
            if (importedCount == 0)
            {
                // LiveActionsHub.AutoImportHh does not catch this, so it reaches its caller after
                // the hand text has already been saved.
                throw new InvalidOperationException(string.Format("Failed to auto import live hand #{0}", liveActions.GameNumber));
            }
        }
    }
}
