/*
 * Runs the sessions window against a real database. Hands are imported through the live import
 * path, then a player is chosen. The window loads that player's cash or tournament sessions in the
 * background and saves the choice to its settings. The collection attribute keeps these tests from
 * running alongside the other database tests, which share the same database and settings
 * singletons. Each test starts from an emptied database and cleared session settings.
 */
using System;
using System.Linq;
using System.Threading;
using CalsaLia.Tests.Live;
using CalsaLia.Tests.Start;
using Xunit;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;
using ZenreVex.Live;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Reports
{
    [Collection("Database")]
    public class SessionsWindowTests
    {
        public SessionsWindowTests()
        {
            DatabaseStartTests.UseFreshDatabase();

            // ConfigSessions.I is shared and saved, so the last selection and filters are cleared
            // to keep one test's choice from steering the next.
            var sessions = ConfigSessions.I;
            sessions.LastSelectedPlayer = null;
            sessions.LastSelectedAliasId = 0;
            sessions.IsTourniesSessionsSelected = false;
            sessions.DateRange = new ReportDateRange();
            sessions.CashFiltersState = new ReportFiltersStateInfo();
            sessions.TourneyFiltersState = new ReportFiltersStateInfo();
        }

        // Hero wins 20 in each hand.
        private static void Import(long gameNumber, DateTime date, string hero = "Hero", bool isTourney = false)
        {
            // Seat 1 is renamed so that several players can own hands in one database; gameNumber
            // keeps each import distinct.
            var liveHand = LiveHands.ThreeSeatHand(gameNumber);
            liveHand.StartHandLive.Date = date;
            liveHand.StartHandLive.IsTourney = isTourney;
            liveHand.StartHandLive.Seats[1].Nickname = hero;
            // The hand goes through the converter and LiveAutoImportService, the same path a
            // captured live hand takes.
            new LiveAutoImportService().ImportLiveHand("Hand #" + gameNumber, new LiveActionsToHandConverter().Convert(liveHand), liveHand);
        }

        private static void WaitUntil(Func<bool> condition)
        {
            // Polls up to 200 times with 50 ms sleeps, about ten seconds in all, while the window
            // loads in the background.
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(50);
            // Checks once more so that a timeout fails the test instead of passing silently.
            Assert.True(condition());
        }

        [Fact]
        public void SessionsOfImportedHands_AreListedForThePlayer_AndATournamentPlayerSwitchesTheList()
        {
            var start = new DateTime(2024, 5, 6, 20, 0, 0);
            Import(4001, start);
            Import(4002, start.AddMinutes(20));
            Import(4003, start.AddHours(3));
            // A tournament hand for another player, timed between the cash hands, must not join
            // Hero's cash sessions.
            Import(4004, start.AddHours(1), "TourneyHero", true);
            var window = new SessionsWindowViewModel();

            window.OnPlayerSelected("Hero".ToNicknameRoom(Rooms.PokerMaster));
            WaitUntil(() => window.CashSessions.IsLoaded);

            // The two hands 20 minutes apart make one session of 2 hands with 40 won; the hand 3
            // hours later starts a second session of 1 hand with 20 won.
            Assert.Equal(new[] { (start, 2, 40.0), (start.AddHours(3), 1, 20.0) },
                window.CashSessions.Sessions.Select(x => (x.Start, x.HandsCount, x.AmountWon)).ToArray());
            Assert.False(window.IsTourneysMode);
            Assert.Equal("Hero", ConfigSessions.I.LastSelectedPlayer?.Nickname);

            // This player has only a tournament hand, so selecting them switches the window to
            // tournament mode.
            window.OnPlayerSelected("TourneyHero".ToNicknameRoom(Rooms.PokerMaster));
            WaitUntil(() => window.TournamentSessions.IsLoaded);

            Assert.True(window.IsTourneysMode);
            Assert.Equal(1, window.TournamentSessions.Sessions.Single().HandsCount);
            // A new ConfigSessions loaded from storage shows that the player and the mode were
            // saved, not only held in the singleton.
            var saved = new ConfigSessions().Load();
            Assert.Equal(("TourneyHero", true), (saved.LastSelectedPlayer?.Nickname, saved.IsTourniesSessionsSelected));
        }
    }
}
