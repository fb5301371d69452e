/*
 * Decides hand by hand whether report hand data passes a report filter, and keeps a running
 * session length between calls. ProcessReportHandData first advances the session clock. When
 * tournament info is processed, it then checks the rebuy count from the tournament summaries and
 * the tournament info from the repository. Last, it applies the filter's hand conditions and its
 * session-length range. Session state lives in the instance, so hands should reach one helper in
 * date order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class ReportFilterHelper
    {
        readonly bool _processTournamentInfo;

        readonly PlayerStatisticsData _playerStatisticsData;

        private ReportFilter _reportFilter;

        private bool _hasSingleSessionFilter;
        private bool _skipTournamentInfoFilter;
        private bool _skipRebuysFilter;
        private TournamentInfoRepository tournamentInfoRepository;
        private TimeSpan _sessionLength;
        private DateTime _prevDate;

        // A rebuys range or tournament filter that sets no condition is not checked.
        public ReportFilterHelper(ReportFilter reportFilter, PlayerStatisticsData playerStatisticsData, bool processTournamentInfo, bool hasSingleSessionFilter)
        {
            _reportFilter = reportFilter;
            _playerStatisticsData = playerStatisticsData;
            _processTournamentInfo = processTournamentInfo;
            _hasSingleSessionFilter = hasSingleSessionFilter;
            // Skip flags are taken from the filter passed here; the ReportFilter setter replaces
            // the filter but leaves these flags as they were.
            _skipRebuysFilter = reportFilter.IsRebuysRangeDefault;
            _skipTournamentInfoFilter = reportFilter.TournamentInfoFilter.HitsAllHands();
            // The repository is resolved once here and used for every tournament lookup.
            tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
        }

        public ReportFilter ReportFilter
        {
            get
            {
                return _reportFilter;
            }

            set
            {
                _reportFilter = value;
            }
        }

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
        public bool ProcessReportHandData(ReportHandData data)
        {
            // The clock advances before any check can return, so rejected hands still move it.
            // Gaps under the inactivity limit add up: hands at 10:00, 10:05 and 10:12 in one
            // session give 0, 5 and 12 minutes. A longer gap resets the length to zero.
            if (!_hasSingleSessionFilter)
            {
                if (data.Date - _prevDate > SessionsHelper.MaxInactiveIntervalInSession)
                {
                    _sessionLength = default(TimeSpan);
                }
                else
                {
                    _sessionLength += data.Date - _prevDate;
                }

                _prevDate = data.Date;
            }

            // Without tournament processing, only the hand conditions are applied, plus the
            // session-length range when sessions are not fixed to one.
            if (!_processTournamentInfo)
            {
                return ReportFilter.ReportHandDataFilter.Hits(data) &&
                       (_hasSingleSessionFilter ||
                        ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_sessionLength.TotalMinutes));
            }

            // A hand with no tournament summary counts as zero rebuys.
            if (!_skipRebuysFilter)
            {
                if (!ReportFilter.RebuysRange.Contains(
                        _playerStatisticsData.TournamentSummaries.GetSummary(data.TournamentId)?.RebuysCount ?? 0))
                {
                    return false;
                }
            }

            // While the tournament filter is active, a hand whose tournament has no stored info
            // fails; an open filter skips the lookup, so such hands pass.
            if (!_skipTournamentInfoFilter)
            {
                var tournamentInfo = tournamentInfoRepository.Get(data.TournamentId);
                if (tournamentInfo == null || !ReportFilter.TournamentInfoFilter.Hits(tournamentInfo))
                {
                    return false;
                }
            }

            if (ReportFilter.ReportHandDataFilter.Hits(data))
            {
                // With a single-session filter the session range is not applied, since the clock
                // is not kept.
                if (_hasSingleSessionFilter)
                {
                    return true;
                }

                return ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_sessionLength.TotalMinutes);
            }
            else
            {
                return false;
            }
        }
    }
}
