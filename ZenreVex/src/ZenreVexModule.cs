using System.Windows.Media.Animation;
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Replayer;
using ZenreVex.Import.Helpers;
using ZenreVex.Model;
using ZenreVex.RangeResearch;

namespace ZenreVex
{
    public class ZenreVexModule
    {
        private static bool isMetadataOverridden;

        /// <summary>
        /// Registers the services the rest of the program gets from Workflow.
        /// </summary>
        public void Initialize()
        {
            Workflow.RegisterInstance(new PsdCache());
            Workflow.RegisterInstance(new ImportStateProvider());
            Workflow.RegisterInstance(new AutoImportHelper());
            Workflow.RegisterInstance(new HandsOnTableProvider());
            Workflow.RegisterInstance<IShowHandHistoryService>(new ShowHandHistoryService());
            Workflow.RegisterInstance<IActionHitsStatRanges>(new ActionHitsRanges());
            Workflow.RegisterInstance(new TournamentSummaryBuildHelper(Workflow.Get<PsdCache>(), Workflow.Get<TournamentInfoRepository>()));
            new RangeResearchModule().Init();
        }

        /// <summary>
        /// WPF defaults for the whole program, set on the UI thread before any window opens; WPF
        /// allows this once per process.
        /// </summary>
        public static void OverrideMetadata()
        {
            if (isMetadataOverridden)
                return;
            isMetadataOverridden = true;

            // HUD and popup animations over the poker tables run at 30 frames a second, which
            // spares the CPU the poker clients need.
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 30 });
        }
    }
}
