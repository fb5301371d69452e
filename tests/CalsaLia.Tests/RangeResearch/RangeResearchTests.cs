/*
 * Builds range research reports over hands fed through the PokerMaster live hub and checks what
 * the builder finds and what the database service stores. ImportedHands is the shared fixture: it
 * resets the database, registers a filter and a HUD profile showing it, adds a game type to the
 * global list and imports two hands. Its Dispose removes that game type again. RangeResearchTests
 * creates a fresh ImportedHands for each test through a field initializer and disposes it
 * afterwards. Each test builds a report with RangeReportBuilder, sometimes saving it through
 * BuildAndSave, and reads headers and data back from the service.
 */
using System;
using System.Linq;
using System.Threading;
using CalsaLia.Tests.Live;
using CalsaLia.Tests.Start;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests.RangeResearch
{
    /// <summary>
    /// Range research reports over hands imported as the live hub imports them, in the PostgreSQL
    /// server of .ci/run. Two hands of LiveHands.ThreeSeatHand: Villain1 folds, Hero raises
    /// first in and Villain2 calls. The game type's HUD shows one stat: calling the first raise.
    /// </summary>
    internal class ImportedHands : IDisposable
    {
        public const int GameTypeId = 9603;
        public static readonly NicknameRoom Villain2 = "Villain2".ToNicknameRoom(Rooms.PokerMaster);
        /// <summary>
        /// Of the two actions, the one flagged true is what is counted. Here that is the call,
        /// after a raise that is the first non-fold action on the street, and Villain2 calls in
        /// both hands for 2 of 2.
        /// </summary>
        public readonly Filter CallFirstRaise = new Filter { Id = 9601, Name = "Call first raise", PreflopActions = { new ActionInFilter(ActionTypes.Raise, false).SetPar(ActionParameters.IsFirstNonFoldActionOnStreet), new ActionInFilter(ActionTypes.Call, true) } };
        /// <summary>
        /// HudProfileId 9602 matches the profile registered in the constructor, which makes
        /// CallFirstRaise a stat of this game type.
        /// </summary>
        private readonly GameTypeOption gameType = new GameTypeOption { Id = GameTypeId, HudProfileId = 9602 };

        public ImportedHands()
        {
            ModelModule.LoadProtoMetadata();
            DatabaseStartTests.UseFreshDatabase();

            // The filter, HUD profile and game type are registered before the import, so the
            // imported hands are counted under this game type and its HUD stat, which the tests
            // read back.
            Workflow.Get<Repository<Filter>>().AddObject(CallFirstRaise);
            Workflow.Get<Repository<HudProfile>>().AddObject(new HudProfile { Id = 9602, Popup = new Popup { StatPages = { new StatPage { StatPageItems = { new StatPageItem { Content = new StatCellContent<Filter>(CallFirstRaise) } } } } } });
            ConfigGameTypes.I.GameTypes.Add(gameType);

            // Each call hands one live hand to the hub as the live import does, and the two hand
            // numbers give two distinct hands over the same three seats.
            var hub = new PokerMasterLiveActionsHub(new LiveActionsToHandConverter(), new WPNLiveHhConverter("PM "), null, new LiveActionPostProcessor(), LogSessions.Live);
            hub.HandleLiveHandActions(LiveHands.ThreeSeatHand(4001), IntPtr.Zero);
            hub.HandleLiveHandActions(LiveHands.ThreeSeatHand(4002), IntPtr.Zero);
        }

        /// <summary>
        /// Resolved from Workflow on every access.
        /// </summary>
        public IRangeResearchDbService Service => Workflow.Get<IRangeResearchDbService>();

        public void Dispose()
        {
            // Only the game type is removed. The filter and profile stay in their repositories,
            // and the next fixture's constructor resets the database.
            ConfigGameTypes.I.GameTypes.Remove(gameType);
        }

        // Builds the report and saves its result as the report's editor does.
        public RangeReportResultData BuildAndSave(RangeReport report, RangeReportBuildObserver observer)
        {
            var data = new RangeReportBuilder(observer).BuildReport(report, CancellationToken.None);
            // The header takes the observer's counters as the build left them, with the current
            // time as the build time.
            Service.SaveReport(new RangeReportResult
            {
                Data = data,
                Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now)
            });
            return data;
        }
    }

    [Collection("Database")]
    public class RangeResearchTests : IDisposable
    {
        private const int GameTypeId = ImportedHands.GameTypeId;
        private static readonly NicknameRoom Villain2 = ImportedHands.Villain2;
        /// <summary>
        /// xUnit constructs the test class once per test, so each test gets a fresh database and
        /// import. The Database collection keeps these tests from running alongside each other.
        /// </summary>
        private readonly ImportedHands hands = new ImportedHands();
        private readonly Filter callFirstRaise;
        private readonly IRangeResearchDbService service;

        public RangeResearchTests()
        {
            callFirstRaise = hands.CallFirstRaise;
            service = hands.Service;
        }

        public void Dispose()
        {
            hands.Dispose();
        }

        [Fact]
        public void Report_FindsThePlayersOfItsStatRange_MergesTheirStatistics_AndLoadsBackFromTheDatabase()
        {
            var report = new RangeReport { Id = 9610, Name = "Callers", GameTypeOptionId = GameTypeId };
            // The report keeps players whose call-first-raise value lies between 50 and 100.
            report.BaseStatsRange.StatRanges.Add(new FilterStatRange { FilterId = callFirstRaise.Id, Range = new Range(50, 100) });

            // The observer is sized with the number of known players, three after the import.
            var observer = new RangeReportBuildObserver(Workflow.Get<PlayersRepository>().PlayersCount);
            var data = hands.BuildAndSave(report, observer);

            // Villain2 alone falls in the range.
            Assert.Equal(new[] { Villain2 }, data.FoundPlayers);
            // All 3 players were checked while finding, 1 was found and 1 was loaded.
            Assert.Equal((3, 1, 1), (observer.PlayersProcessedWhileFinding, observer.FoundPlayers, observer.LoadedPlayers));
            var header = service.GetReportHeader(report.Id);
            Assert.Equal((report.Id, "Callers", callFirstRaise.Id, 1, 3), (header.Report.Id, header.Report.Name, header.Report.BaseStatsRange.StatRanges.Single().FilterId, header.PlayersFound, header.PlayersProcessed));
            var stored = service.GetReportData(report.Id, GameTypeId, null);
            Assert.Equal(new[] { Villain2 }, stored.FoundPlayers);
            // The stored data are Villain2's alone: 2 calls out of 2 chances over his 2 hands.
            Assert.Equal((2, 2, 2), (stored.Data.GetStatData(callFirstRaise.Id).Cases, stored.Data.GetStatData(callFirstRaise.Id).Opportunities, stored.Data.HandsCount));
        }

        [Fact]
        public void Report_FindsPlayersByItsExpressionAndAlias()
        {
            // The alias groups Hero and Villain1 under one id.
            var alias = new PlayerAlias { Id = 9605, Players = { "Hero".ToNicknameRoom(Rooms.PokerMaster), "Villain1".ToNicknameRoom(Rooms.PokerMaster) } };
            Workflow.Get<Repository<PlayerAlias>>().AddObject(alias);
            // The expression names the filter in brackets, and Villain2 at 100 passes > 50.
            var byExpression = new RangeReport { GameTypeOptionId = GameTypeId, Expression = "[Call first raise] > 50" };
            var byAlias = new RangeReport { GameTypeOptionId = GameTypeId, AliasId = alias.Id };

            Assert.Equal(new[] { Villain2 }, new RangeReportBuilder(null).BuildReport(byExpression, CancellationToken.None).FoundPlayers);
            // A report by alias finds exactly the alias's players, in the same order.
            Assert.Equal(alias.Players, new RangeReportBuilder(null).BuildReport(byAlias, CancellationToken.None).FoundPlayers);
        }

        [Fact]
        public void CustomFilterReport_CalculatesItsStatOverTheStoredHands()
        {
            // Raising first in is no stat of the game type: the build checks the stored hands.
            var raiseFirstIn = new Filter { Id = 9604, PreflopActions = { new ActionInFilter(ActionTypes.Raise, true).SetPar(ActionParameters.IsFirstNonFoldActionOnStreet) } };
            var report = new RangeReport { Id = 9611, GameTypeOptionId = GameTypeId, CustomFilter = raiseFirstIn };

            var observer = new RangeReportBuildObserver(3);
            var data = new RangeReportBuilder(observer).BuildReport(report, CancellationToken.None);

            Assert.Equal(3, data.PlayersFound);
            // Hero raises first in both hands, giving 2 cases. Per hand both Villain1 on the
            // button and Hero after his fold could open, so there are 4 opportunities. There are 6
            // hands because each of the 3 players has 2, and the 2 stored hands were read.
            Assert.Equal((2, 4, 6, 2), (data.Data.GetStatData(raiseFirstIn.Id).Cases, data.Data.GetStatData(raiseFirstIn.Id).Opportunities, data.Data.HandsCount, observer.HandsProcessed));

            // Nobody is a regular: the hands are read, but no player's counts.
            report.IsReg = true;
            data = hands.BuildAndSave(report, new RangeReportBuildObserver(3));

            // Nothing was found, yet HasData is true below, so even an empty result is stored.
            Assert.Empty(data.FoundPlayers);
            Assert.Empty(data.Data.FiltersData);
            Assert.Equal(0, service.GetReportHeader(report.Id).PlayersFound);
            Assert.True(service.HasData(report.Id));
        }

        [Fact]
        public void LargeReport_IsStoredInLargeObjects_WhichItsDeletionRemoves()
        {
            // pg_largeobject_metadata holds one row per PostgreSQL large object, so its count
            // before and after shows how many objects the save added and the delete removed.
            var objectsBefore = "SELECT count(*) FROM pg_largeobject_metadata".ExecuteInt();
            // A hand count equal to MaxHandsToStoreAsBytea is enough for the service to store the
            // data as large objects.
            var data = new GameTypeStatData { HandsCount = RangeResearchDbServiceOnlyPlayers.MaxHandsToStoreAsBytea };
            foreach (var filterId in new[] { 1, 2, 3 })
                data.GetOrCreateStatData(filterId).Opportunities = filterId;
            var result = new RangeReportResult
            {
                Data = new RangeReportResultData { Data = data, FoundPlayers = { Villain2 } },
                Header = new RangeReportResultHeader(new RangeReport { Id = 9612 }, 1, 3, 1, 0, DateTime.Now)
            };

            service.SaveReport(result);
            var stored = service.GetReportData(9612, GameTypeId, null);

            // The save creates three large objects, their ids are kept in the header, and the
            // table grows by the same three.
            Assert.Equal(3, service.GetReportHeader(9612).LargeObjectIds.Count);
            Assert.Equal(objectsBefore + 3, "SELECT count(*) FROM pg_largeobject_metadata".ExecuteInt());
            Assert.Equal((data.HandsCount, 3, Villain2), (stored.Data.HandsCount, stored.Data.GetStatData(3).Opportunities, stored.FoundPlayers.Single()));

            // Deleting the report removes its data and its three large objects, which brings the
            // count back to where it started.
            service.DeleteReport(9612);

            Assert.False(service.HasData(9612));
            Assert.Equal(objectsBefore, "SELECT count(*) FROM pg_largeobject_metadata".ExecuteInt());
        }
    }
}
