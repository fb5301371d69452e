/*
 * Checks the report helpers that work on rows of hand data without a database: cutting hands into
 * sessions by pauses, grouping winnings by game type, ordering position rows, and the date-range
 * dialog and its presets. Every row comes from Row, so each hand wins 1 and only the field under
 * test varies. The expected values below are traced from those fixed inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Reports
{
    public class SessionsTests
    {
        /// <summary>
        /// Builds one row that wins 1. The players argument sets both TableSize and
        /// InitialPlayersCount, so a grouping by table size sees the same count whichever field it
        /// reads.
        /// </summary>
        private static ReportHandData Row(DateTime date, int bbAmount = 50, bool isOmaha = false, bool isLimit = false, int players = 6)
        {
            return new ReportHandData { Date = date, BBAmount = bbAmount, IsOmaha = isOmaha, IsLimit = isLimit, TableSize = players, InitialPlayersCount = players, AmountWon = 1 };
        }

        [Fact]
        public void Hands_AreCutIntoSessions_WhereAPauseIsLongerThanTheInactivityInterval()
        {
            var start = new DateTime(2024, 3, 15, 20, 0, 0);
            var pause = SessionsHelper.MaxInactiveIntervalInSession;
            // The hands are given out of order. Sorted, the gaps are one interval, one interval,
            // then one interval plus a second; only the last gap is longer than the interval, so
            // the cut falls before the fourth hand.
            var hands = new[] { start.Add(pause + pause), start, start.Add(pause), start.Add(pause + pause + pause + TimeSpan.FromSeconds(1)) }.Select(x => Row(x));

            var sessions = SessionsHelper.SplitIntoSessions(hands);

            // A pause exactly equal to the interval keeps the hand in its session, which gives
            // sessions of 3 and 1.
            Assert.Equal(new[] { 3, 1 }, sessions.Select(x => x.Count).ToArray());
            // The first session starts with the earliest hand although that hand came second in
            // the input, so the split orders hands by date.
            Assert.Equal(start, sessions[0][0].Date);
        }

        [Fact]
        public void Results_AreGroupedByGameType()
        {
            var date = new DateTime(2024, 3, 15);
            // Five hands in four game types: two plain hold'em rows, one Omaha row, then two
            // heads-up limit games that differ only in big blind.
            var hands = new[] { Row(date), Row(date), Row(date, isOmaha: true), Row(date, 400, isLimit: true, players: 2), Row(date, 150, isLimit: true, players: 2) };

            var rows = WinningsReportRow.GetRows(hands, new ResultsReportPolicy().GetGroup);

            // The two plain rows share the first group; every other row is a group of its own.
            Assert.Equal(new[] { 2, 1, 1, 1 }, rows.Select(x => x.HandsCount).ToArray());
            // Won 1 a hand at a big blind of 50 cents: 2 big blinds a hand.
            Assert.Equal(200, rows[0].BbPer100);
            // A limit big blind of 400 cents is shown as 4$/8$, and two players add HU.
            Assert.Equal("LIM 4$/8$, HU", rows[2].Title.ToString());
            // 150 cents gives 1.5$/3$. The small stake is interpolated, so its decimal separator
            // follows the current culture, as the title's does.
            Assert.Equal($"LIM {1.5}$/3$, HU", rows[3].Title.ToString());
        }

        [Fact]
        public void PositionsSorter_PutsTheStraddleFirst_InBothDirections()
        {
            // Rows are titled with the position values themselves, since the sorter compares
            // titles.
            var rows = new[] { Positions.BB, Positions.Straddle, Positions.UTG, Positions.BTN }.Select(x => new WinningsReportRow { Title = x }).ToList();
            var sorter = new PositionsReportSorter { SortDirection = ListSortDirection.Ascending };

            rows.Sort(sorter.Compare);
            // Ascending puts the straddle first and the other positions in the order BB, BTN, UTG.
            Assert.Equal(new object[] { Positions.Straddle, Positions.BB, Positions.BTN, Positions.UTG }, rows.Select(x => x.Title));

            sorter.SortDirection = ListSortDirection.Descending;
            rows.Sort(sorter.Compare);
            // Descending reverses the other positions but leaves the straddle at the top.
            Assert.Equal(new object[] { Positions.Straddle, Positions.UTG, Positions.BTN, Positions.BB }, rows.Select(x => x.Title));
        }

        [Fact]
        public void DateRangeDialog_LoadsDefaults_RejectsBadDates_AppliesOnceAndCancels()
        {
            // A last-hours range that has only an end date, so the dialog must fill its other
            // fields from defaults.
            var range = new ReportDateRange { AllTime = false, IsLastHoursSelected = true, DateEnds = new DateTime(2024, 3, 15) };
            var dialog = new ReportDateRangeViewModel(range);
            var applied = new List<ReportDateRange>();
            dialog.DateRangeChanged += applied.Add;

            // The hours count defaults to 12, and the start text defaults to one month before the
            // end, written as day.month.year.
            Assert.Equal(12, dialog.LastHoursCount);
            Assert.Equal("15.02.2024", dialog.DateStarts);
            dialog.DateEnds = "31.02.2024";
            // Typing an end date switches the dialog to specific dates.
            Assert.True(dialog.IsSpecificDatesSelected);
            // A day that does not exist counts as a format error. It is reported through the
            // DateEnds indexer and disables Apply.
            Assert.Equal("Incorrect format", dialog["DateEnds"]);
            Assert.False(dialog.ApplyRangeCommand.CanExecute(null));

            dialog.DateEnds = "20.02.2024";
            dialog.ApplyRangeCommand.Execute(null);
            // The second Execute raises no second DateRangeChanged.
            dialog.ApplyRangeCommand.Execute(null);
            Assert.Single(applied);
            // The applied range carries the default start and the typed end, both parsed back to
            // DateTime.
            Assert.Equal((new DateTime(2024, 2, 15), new DateTime(2024, 2, 20)), (applied[0].DateStarts, applied[0].DateEnds));

            dialog.Today = true;
            dialog.IsSpecificDatesSelected = false;
            // Cancel undoes the changes made since the last apply and restores the selection that
            // was applied.
            dialog.CancelCommand.Execute(null);
            Assert.True(dialog.IsSpecificDatesSelected);
            Assert.False(dialog.Today);
        }

        [Fact]
        public void DateRange_Presets_CoverTheirPeriod()
        {
            var today = DateTime.Today;
            var yesterday = new ReportDateRange { AllTime = false, Yesterday = true }.GetDateRange();
            var lastWeek = new ReportDateRange { AllTime = false, LastWeek = true }.GetDateRange();

            // A default range gives null rather than a pair of dates.
            Assert.Null(new ReportDateRange().GetDateRange());
            // Yesterday runs from its midnight to one tick before today's midnight.
            Assert.Equal((today.AddDays(-1), today.AddTicks(-1)), (yesterday.StartDate, yesterday.EndDate));
            Assert.Equal(DayOfWeek.Monday, lastWeek.StartDate.DayOfWeek);
            // The span must equal 7 days to 3 decimal places, so an end one tick short of the next
            // Monday still passes.
            Assert.Equal(7, (lastWeek.EndDate - lastWeek.StartDate).TotalDays, 3);
            // Last week is the latest full week starting on Monday: it ends before today and no
            // more than seven days back.
            Assert.True(lastWeek.EndDate < today && today - lastWeek.EndDate <= TimeSpan.FromDays(7));
        }
    }
}
