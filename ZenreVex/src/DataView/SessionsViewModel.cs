/*
 * Builds a player's list of sessions for cash or tournament hands. Given Psd and an optional date
 * range, a load filters the report hands on a worker thread, splits them into sessions with
 * SessionsHelper and turns each session into a SessionRow; the cash and tournament subclasses
 * differ only in how a row's winnings are counted. The filter bar reports changes through
 * OnReportFiltersStateChanged, which stores the state in ConfigSessions and reloads. Each load
 * gets its own CancellationTokenSource, so only the latest load publishes rows, and Dispose
 * cancels one still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public interface ISessionsViewModel
    {
        bool IsLoaded { get; }

        Task Load();
    }

    // The sessions of the player's cash or tournament hands in the period that pass the list's
    // filter bar; a new filter reloads the list.
    public abstract class SessionsViewModel : ObservableObject, ISessionsViewModel, IReportFiltersStateChangedObserver, IDisposable
    {
        /// <summary>
        /// Decides both which hands are taken, through IsTourney, and which saved filter state the
        /// bar starts from.
        /// </summary>
        private readonly bool _isTourney;
        private CancellationTokenSource _loading;
        private List<SessionRow> _sessions = new List<SessionRow>();
        private SessionRow _selectedSession;

        protected SessionsViewModel(bool isTourney)
        {
            _isTourney = isTourney;
            // The view model passes itself as observer, so changes in the bar come back through
            // OnReportFiltersStateChanged.
            FilterState = new ReportFilterStateViewModel(this, isTourney ? ConfigSessions.I.TourneyFiltersState : ConfigSessions.I.CashFiltersState);
        }

        public PlayerStatisticsData Psd { get; set; }

        public IPlayersProvider Players { get; set; }

        public ReportDateRange ReportDateRange { get; set; }

        public bool IsLoaded { get; set; }

        public ReportFilterStateViewModel FilterState { get; }

        public List<SessionRow> Sessions
        {
            get => _sessions;
            private set
            {
                _sessions = value;
                RaisePropertyChanged();
            }
        }

        public SessionRow SelectedSession
        {
            get => _selectedSession;
            set
            {
                _selectedSession = value;
                RaisePropertyChanged();
            }
        }

        // A load started later replaces one still running.
        public async Task Load()
        {
            _loading?.Cancel();
            var loading = _loading = new CancellationTokenSource();
            // Inputs are read before the await, so the worker uses one snapshot even if these
            // properties change meanwhile.
            var psd = Psd;
            var filter = FilterState?.ActiveFilter;
            var dateRange = ReportDateRange;
            // The new token source is already stored, so even a load that stops here cancels an
            // older load still running.
            if (psd == null)
                return;

            var sessions = await Task.Run(() =>
            {
                var hands = psd.ReportHands.Where(x => x.IsTourney == _isTourney && (dateRange == null || dateRange.Contains(x.Date)));
                // A filter that hits all hands is not evaluated, as it would keep every hand
                // anyway.
                if (filter != null && !filter.HitsAllHands())
                    hands = hands.Where(new ReportFilterHelper(filter, psd, _isTourney, false).ProcessReportHandData);
                return CreateRows(SessionsHelper.SplitIntoSessions(hands.ToList()), psd);
            });
            // The token is only checked here: a superseded load still finishes its work, but its
            // rows are dropped.
            if (loading.IsCancellationRequested)
                return;

            Sessions = sessions;
            // Selects the last row, or null when there are no sessions.
            SelectedSession = sessions.LastOrDefault();
            IsLoaded = true;
        }

        public async void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged)
        {
            // The state is saved before reloading, so it is kept even if this reload is later
            // superseded.
            if (_isTourney)
                ConfigSessions.I.TourneyFiltersState = state;
            else
                ConfigSessions.I.CashFiltersState = state;
            ConfigSessions.I.Save();

            // IsLoaded stays false until the reload publishes its rows.
            IsLoaded = false;
            await Load();
        }

        public void Dispose()
        {
            _loading?.Cancel();
        }

        protected virtual List<SessionRow> CreateRows(List<List<ReportHandData>> sessions, PlayerStatisticsData psd)
        {
            // A cash row's winnings are the sum of its hands' AmountWon.
            return sessions.Select(x => new SessionRow(x) { AmountWon = x.Sum(hand => hand.AmountWon) }).ToList();
        }
    }

    public class CashSessionsViewModel : SessionsViewModel
    {
        public CashSessionsViewModel()
            : base(false)
        {
        }
    }

    // A tournament's result (prize and bounties less its buy-ins) counts in the session of its
    // first hand.
    public class TournamentSessionsViewModel : SessionsViewModel
    {
        public TournamentSessionsViewModel()
            : base(true)
        {
        }

        protected override List<SessionRow> CreateRows(List<List<ReportHandData>> sessions, PlayerStatisticsData psd)
        {
            var repository = Workflow.Get<TournamentInfoRepository>();
            // Shared by all sessions of one call, so a tournament whose hands span several
            // sessions adds its result only to the first of them in list order; every session it
            // appears in still counts it in TournamentsCount.
            var counted = new HashSet<long>();
            return sessions.Select(hands =>
            {
                var tournaments = hands.Select(x => x.TournamentId).Distinct().ToList();
                double won = 0;
                // HashSet.Add returns false for an id already seen, which is what skips
                // tournaments counted before.
                foreach (var id in tournaments.Where(counted.Add))
                {
                    var summary = psd.TournamentSummaries.GetSummary(id);
                    var info = repository.Get(id);
                    // A tournament with no summary or no stored info adds nothing; a null
                    // investment counts as 0, so a prize of 100, bounties of 20 and 55 invested
                    // add 65.
                    if (summary != null && info != null)
                        won += summary.Prize + summary.Bounties - (summary.TotalMoneyInvested(info) ?? 0);
                }

                return new SessionRow(hands) { AmountWon = won, TournamentsCount = tournaments.Count };
            }).ToList();
        }
    }

    // A session: its hands, when it was played, what the player won, and the results by game
    // type and by position.
    public class SessionRow
    {
        /// <summary>
        /// Needs a non-empty list; Start and End are the dates of its first and last hands, so they
        /// follow the list's order.
        /// </summary>
        public SessionRow(List<ReportHandData> hands)
        {
            Start = hands.First().Date;
            End = hands.Last().Date;
            HandsCount = hands.Count;
            // For two hands with AmountWon 2 and -1 and BBAmount 1 each, this gives (200 - 100) *
            // 100 / 2 = 5000.
            BbPer100 = hands.Sum(x => x.AmountWon * 100 / x.BBAmount) * 100 / hands.Count;
            // Game types are grouped by the results report's group, positions by each hand's
            // Position.
            GameTypes = WinningsReportRow.GetRows(hands, new ResultsReportPolicy().GetGroup);
            Positions = WinningsReportRow.GetRows(hands, x => x.Position);
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public TimeSpan Length => End - Start;

        public int HandsCount { get; }

        public double AmountWon { get; set; }

        public double BbPer100 { get; }

        public int TournamentsCount { get; set; }

        public List<WinningsReportRow> GameTypes { get; }

        public List<WinningsReportRow> Positions { get; }
    }
}
