/*
 * Imports one live hand against an empty database and checks what a new PsdCache reads back. A
 * filter for calling the first raise, a HUD profile showing it and a game type using that profile
 * are registered first; together they decide which stat is tracked. The caller should have one
 * case and one opportunity, the raiser only a counted hand, and all three players should be
 * stored.
 */
using CalsaLia.Tests.Live;
using CalsaLia.Tests.Start;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Database
{
    [Collection("Database")]
    public class StatisticsStorageTests
    {
        public StatisticsStorageTests()
        {
            // Every test starts on an empty database, so the counts asserted are exact.
            DatabaseStartTests.UseFreshDatabase();
        }

        [Fact]
        public void ImportedLiveHand_ChangesItsPlayersStatistics_WhichAFreshCacheReadsFromTheDatabase()
        {
            // A game type whose HUD shows one stat: calling the first raise.
            var filter = new Filter { Id = 9101, PreflopActions = { new ActionInFilter(ActionTypes.Raise, false).SetPar(ActionParameters.IsFirstNonFoldActionOnStreet), new ActionInFilter(ActionTypes.Call, true) } };
            var filters = new Repository<Filter>();
            filters.AddObject(filter);
            Workflow.RegisterInstance(filters);
            var huds = new Repository<HudProfile>();
            huds.AddObject(new HudProfile { Id = 9102, Popup = new Popup { StatPages = { new StatPage { StatPageItems = { new StatPageItem { Content = new StatCellContent<Filter>(filter) } } } } } });
            Workflow.RegisterInstance(huds);
            var gameType = new GameTypeOption { Id = 9103, HudProfileId = 9102 };
            // The game type joins the shared configuration list, so it is removed in finally even
            // when an assertion fails, and other tests never see it.
            ConfigGameTypes.I.GameTypes.Add(gameType);
            try
            {
                var liveHand = LiveHands.ThreeSeatHand(3001);
                new LiveAutoImportService().ImportLiveHand("Hand #3001", new LiveActionsToHandConverter().Convert(liveHand), liveHand);

                // The cache is newly made, so the values it reads are the ones the import stored.
                var cache = new PsdCache();
                var caller = cache.GetPsd("Villain2".ToNicknameRoom(Rooms.PokerMaster));
                var raiser = cache.GetPsd("Hero".ToNicknameRoom(Rooms.PokerMaster));
                Assert.Equal((1, 1, 1), (caller.GetStatDataFull(9101, 9103).Cases, caller.GetStatDataFull(9101, 9103).Opportunities, caller.GetGameTypeDataFull(9103).HandsCount));
                // The raiser never faced a raise, so it has no data for the stat, although its
                // hand is counted.
                Assert.Null(raiser.GetStatDataFull(9101, 9103));
                Assert.Equal(1, raiser.GetGameTypeDataFull(9103).HandsCount);
                Assert.Equal(3, Workflow.Get<PlayersRepository>().PlayersCount);
            }
            finally
            {
                ConfigGameTypes.I.GameTypes.Remove(gameType);
            }
        }
    }
}
