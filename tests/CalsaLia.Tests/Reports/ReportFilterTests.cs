/*
 * Tests the report filters: the per-hand conditions of ReportHandDataFilter, tournament buy-in
 * ranges, session length counted by ReportFilterHelper, and the filter bar view model. The bar
 * turns a filter into chips and reports each change to an observer. Row builds a hand row that a
 * default filter passes, and each test varies only the field it checks. The nested Observer copies
 * every state it receives so that later changes cannot alter the recorded history. The last test
 * saves a filter to a temporary file and rebuilds a bar from the resulting state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Reports
{
    public class ReportFilterTests
    {
        /// <summary>
        /// The defaults are the button, a big blind of 50 at half past twelve, 100 big blinds deep
        /// and six-handed.
        /// </summary>
        private static ReportHandData Row(Positions position = Positions.BTN, int bbAmount = 50, int hour = 12, bool wonHand = false, bool blindsOutOfQueue = false)
        {
            return new ReportHandData
            {
                Date = new DateTime(2024, 3, 15, hour, 30, 0), Room = Rooms.PokerStars, Position = position, BBAmount = bbAmount,
                InitialStackSize = 100 * bbAmount, TableSize = 6, InitialPlayersCount = 6, WonHand = wonHand, SomeonePostedBlindsOutOfQueue = blindsOutOfQueue
            };
        }

        [Fact]
        public void HandFilter_KeepsAndDropsRows_ByPositionStakesHourAndHandOptions()
        {
            var filter = new ReportHandDataFilter();
            Assert.True(filter.HitsAllHands());
            Assert.True(filter.Hits(Row()));

            filter.PlayerPositions = Positions.BTN | Positions.CO;
            Assert.True(filter.Hits(Row(Positions.CO)));
            Assert.False(filter.Hits(Row(Positions.BB)));

            filter = new ReportHandDataFilter { BbAmount = new Range(0.25, 1) };
            // BBAmount is in cents: 50 is 0.5 and falls in 0.25 to 1, while 200 is 2 and does not.
            Assert.True(filter.Hits(Row(bbAmount: 50)));
            Assert.False(filter.Hits(Row(bbAmount: 200)));

            // Past midnight: 22 to 3.
            filter = new ReportHandDataFilter { DatePlayedHourLeft = 22, DatePlayedHourRight = 3 };
            Assert.True(filter.Hits(Row(hour: 23)));
            Assert.True(filter.Hits(Row(hour: 2)));
            Assert.False(filter.Hits(Row(hour: 12)));
        }

        [Fact]
        public void WonHandAndBlindsOutOfTurn_Filter_AndCountAsAChange()
        {
            var filter = new ReportHandDataFilter { WonHand = true };
            // Setting WonHand makes the filter stop hitting all hands and differ from a default
            // one.
            Assert.False(filter.HitsAllHands());
            Assert.False(filter.Equals(new ReportHandDataFilter()));
            Assert.True(filter.Hits(Row(wonHand: true)));
            Assert.False(filter.Hits(Row()));

            filter = new ReportHandDataFilter { SomeonePostedBlindsOutOfQueue = true };
            Assert.False(filter.HitsAllHands());
            Assert.True(filter.Hits(Row(blindsOutOfQueue: true)));
            Assert.False(filter.Hits(Row()));
        }

        [Fact]
        public void ActionFilter_KeepsHandsWhereThePlayerMadeTheActionOnTheStreet()
        {
            var filter = new ReportHandDataFilter();
            filter.ActionFilter.Street = Streets.Flop;
            filter.ActionFilter.ActionType = ActionTypes.Bet;
            var row = Row();
            // ActionBit gives one bit per street and action, and the bits are ORed into
            // HeroActions. The filter looks for the flop-bet bit.
            row.HeroActions = ReportHandData.ActionBit(Streets.Preflop, ActionTypes.Raise) | ReportHandData.ActionBit(Streets.Flop, ActionTypes.Bet);

            Assert.True(filter.Hits(row));
            // The same action type on another street sets a different bit, so it does not pass.
            row.HeroActions = ReportHandData.ActionBit(Streets.Preflop, ActionTypes.Bet);
            Assert.False(filter.Hits(row));
        }

        [Fact]
        public void TournamentFilter_UnknownBuyIn_PassesOnlyAnOpenRange()
        {
            var info = new TournamentInfo { BuyIn = 10, TableSize = 9, TotalPlayers = 180 };
            var unknown = new TournamentInfo { TableSize = 9 };
            var filter = new TournamentInfoFilter();
            Assert.True(filter.HitsAllHands());
            // An unknown buy-in passes only while BuyIn is still the default open range.
            Assert.True(filter.Hits(unknown));

            filter.BuyIn = new Range(5, 20);
            Assert.True(filter.Hits(info));
            Assert.False(filter.Hits(unknown));
            info.BuyIn = 30;
            // 30 lies outside 5 to 20.
            Assert.False(filter.Hits(info));
        }

        [Fact]
        public void FilterHelper_CountsTheSessionLength_AndALongPauseStartsItAgain()
        {
            var filter = new ReportFilter();
            // With an infinite upper bound, only rows at least 15 minutes into a session pass.
            filter.ReportHandDataFilter.CurrentSessionLengthMinutes = new Range(15, double.PositiveInfinity);
            // The helper carries the session from row to row. hits is lazy, and ToArray runs it
            // once, in time order; enumerating it again would feed the helper the same rows a
            // second time.
            var helper = new ReportFilterHelper(filter, new PlayerStatisticsData(), false, false);
            var start = new DateTime(2024, 3, 15, 12, 0, 0);
            // The rows are 0, 10 and 20 minutes into one session, so only 20 passes. The
            // 180-minute gap before 200 starts a new session, so 200 and 210 are only 0 and 10
            // minutes in and fail.
            var minutes = new[] { 0, 10, 20, 200, 210 };

            var hits = minutes.Select(x => { var row = Row(); row.Date = start.AddMinutes(x); return helper.ProcessReportHandData(row); });

            Assert.Equal(new[] { false, false, true, false, false }, hits.ToArray());
        }

        [Fact]
        public void FilterBar_ShowsAChipPerCondition_AndRemovingOneClearsItsCondition()
        {
            var observer = new Observer();
            // The bar starts from an empty state, and the observer receives every state change.
            var bar = new ReportFilterStateViewModel(observer, new ReportFiltersStateInfo());
            bar.ReportFilter.ReportHandDataFilter.Room = Rooms.PokerStars;
            bar.ReportFilter.ReportHandDataFilter.IsZoom = true;

            // Applying turns the two conditions into two chips and sends a state whose custom
            // filter holds them.
            bar.ApplyFilterCommand.Execute(null);

            Assert.Equal(2, bar.FilterCells.Count);
            Assert.Equal(Rooms.PokerStars, observer.States.Last().CustomFilter.ReportHandDataFilter.Room);
            Assert.True(bar.IsCustomFilterSelected);

            // Removing the Room chip clears only that condition, leaves IsZoom set and sends a
            // second state.
            bar.RemoveFilterCellCommand.Execute(bar.FilterCells.First());

            Assert.Single(bar.FilterCells);
            Assert.Null(bar.ActiveFilter.ReportHandDataFilter.Room);
            Assert.True(bar.ActiveFilter.ReportHandDataFilter.IsZoom);
            Assert.Equal(2, observer.States.Count);

            // Reset removes every chip and sends a state with no custom filter.
            bar.ResetFilterCommand.Execute(null);

            Assert.Empty(bar.FilterCells);
            Assert.Null(observer.States.Last().CustomFilter);
        }

        [Fact]
        public void FilterSavedAsAFile_IsInUseAgain_WhenTheBarIsMadeFromItsState()
        {
            // The finally block deletes this file even when an assertion fails.
            var fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".reportfilter");
            try
            {
                var observer = new Observer();
                var bar = new ReportFilterStateViewModel(observer, new ReportFiltersStateInfo());
                bar.ReportFilter.ReportHandDataFilter.IsOmaha = true;
                bar.ApplyFilterCommand.Execute(null);
                // Saving to a file makes it the active filter in place of a custom one and lists
                // it as the only recent filter.
                bar.FileDialog.SaveAs(fileName);

                Assert.False(bar.IsCustomFilterSelected);
                Assert.Equal(fileName, bar.LastFiltersDialog.LastFilters.Single().Model.FileName);

                // A state naming the file as both active and recent is enough for a new bar to
                // load the Omaha condition and its one chip.
                var state = new ReportFiltersStateInfo { LastFiltersFiles = { fileName }, ActiveFilterFile = bar.ActiveFilterFilePath };
                var restored = new ReportFilterStateViewModel(new Observer(), state);

                Assert.Equal(fileName, restored.ActiveFilterFilePath);
                Assert.True(restored.ActiveFilter.ReportHandDataFilter.IsOmaha);
                Assert.Single(restored.FilterCells);
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        private class Observer : IReportFiltersStateChangedObserver
        {
            public readonly List<ReportFiltersStateInfo> States = new List<ReportFiltersStateInfo>();

            public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged)
            {
                // The file list is copied with ToList, so each recorded state keeps the files as
                // they were at that call, whatever later happens to the list passed in.
                States.Add(new ReportFiltersStateInfo { LastFiltersFiles = state.LastFiltersFiles.ToList(), CustomFilter = state.CustomFilter, ActiveFilterFile = state.ActiveFilterFile });
            }
        }
    }
}
