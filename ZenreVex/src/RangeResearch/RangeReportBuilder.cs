/*
 * Builds range report result data in three stages. It first clears any stored result for the
 * report, then collects matching players, then fills the data. The data comes from stat
 * calculation, from an empty stat set for custom reports without stats, or from per-player
 * statistics loaded from the database. An optional observer is told when each stage starts and
 * ends.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZenreVex.Model;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    public class RangeReportBuilder
    {
        private readonly IRangeReportBuildObserver _observer;
        /// <summary>
        /// Replaced at the start of each BuildReport call and returned by it.
        /// </summary>
        private RangeReportResultData _result;

        public RangeReportBuilder(IRangeReportBuildObserver observer)
        {
            _observer = observer;
        }

        public async Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken)
        {
            // Runs the synchronous build on a task; cancellation is observed only inside
            // BuildReport, through the token.
            return await Task.Factory.StartNew(() => BuildReport(report, cancellationToken));
        }

        public RangeReportResultData BuildReport(RangeReport report, CancellationToken cancellationToken)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            // The stored report is removed before anything is built, so it is gone even when the
            // method returns early with an empty result.
            Workflow.Get<IRangeResearchDbService>().DeleteReport(report.Id); // remove existing report

            _result = new RangeReportResultData();
            // An unknown game type option is logged, and an empty result with no players and no
            // data is returned.
            if (ConfigGameTypes.I.FindGameType(report.GameTypeOptionId) == null)
            {
                LogSessions.RangeResearch.LogErrorUnqiue("GameTypeOption not found in RangeReportBuilder.BuildReport");
                return _result;
            }

            _observer?.OnFindingPlayersStarted();
            var players = RangeReportBuildHelper.FindPlayers(report, cancellationToken, _observer).EnumerateCatch(LogSessions.RangeResearch);
            foreach (var player in players)
            {
                // On cancellation the loop keeps draining the enumeration but adds no more
                // players.
                if (cancellationToken.IsCancellationRequested)
                    continue;

                _result.FoundPlayers.Add(player);
            }
            _observer?.OnFindingPlayersCompleted();

            if (report.HasStatsToCalculate)
            {
                // When the report covers all players, no player set is passed; otherwise the found
                // players are deduplicated into a HashSet.
                _result.Data = RangeReportBuildHelper.CalculateStats(report.StatsToCalculate.ToList(),
                    report.HitsAllPlayers(),
                    report.HitsAllPlayers() ? null : _result.FoundPlayers.ToHashSet(),
                    _observer, ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId), cancellationToken);
            }
            else if (report.IsCustomFilterReport || report.IsCustomPopupReport)
            {
                _result.Data = new GameTypeStatData();
                LogSessions.RangeResearch.LogWarning("Trying to build range research report for custom popup without any stat in it.");
            }
            else
            {
                // In this branch, stats are not calculated and each found player's stored
                // statistics are merged instead.
                _observer?.OnLoadingDataStarted();
                _result.Data = new RangeResearchDbServiceOnlyPlayers().GetReportData(_result.FoundPlayers, _observer, report.GameTypeOptionId,
                    cancellationToken);
                _observer?.OnLoadingDataCompleted();
            }

            return _result;
        }
    }
}
