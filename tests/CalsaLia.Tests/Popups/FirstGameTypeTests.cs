/*
 * Checks that the first-run game type setup produces a HUD whose cells show the right values after
 * one imported hand. The test points the data folder at a fresh temporary path, clears the
 * configured game types and registers empty repositories. It then builds the game type, imports
 * one three-seat hand through the live auto-import path, and reads each player's cached statistics
 * for that game type cell by cell. The finally block restores the folder and the game-type list,
 * so other tests in the DataDirectory collection see the original setup.
 */
using System.IO;
using System.Linq;
using CalsaLia.Tests.Live;
using CalsaLia.Tests.Start;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Popups
{
    [Collection("DataDirectory")]
    public class FirstGameTypeTests
    {
        [Fact]
        public void FirstStartGameType_GivesEachPlayersHudCellsTheirValuesAfterOneImportedHand()
        {
            DatabaseStartTests.UseFreshDatabase();
            ModelModule.LoadProtoMetadata();

            // The current folder and a copy of the game-type list are taken before anything
            // changes, because the finally block restores both from these.
            var dataDirectory = DirectoryHelper.DataDirectory;
            var gameTypes = ConfigGameTypes.I.GameTypes.ToList();
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            ConfigGameTypes.I.GameTypes.Clear();
            Workflow.RegisterInstance(new Repository<Filter>());
            Workflow.RegisterInstance(new Repository<ExpressionStat>());
            Workflow.RegisterInstance(new Repository<HudProfile>());
            Workflow.RegisterInstance(new Repository<PopupProfile>());
            try
            {
                // What the first-run update saves (the saving itself needs WPF: protobuf-net reads
                // the contents' WPF-typed members).
                var gameType = new UpdateFirstGameType().AddGameType();
                // The HUD profile's cells are read once here and reused by GetValues, so their
                // order fixes the order of the expected arrays below.
                var cells = gameType.HudProfileId.GetEntity<HudProfile>().Popup.GetAllCells();
                Assert.Equal(18, gameType.PopupProfile.Popup.GetAllCells().Count);
                // A start that has game types adds none.
                new UpdateFirstGameType().Execute();
                // Execute after AddGameType leaves the list at one entry: it adds nothing while a
                // game type already exists.
                Assert.Single(ConfigGameTypes.I.GameTypes);

                // Villain1 folds the button, Hero raises from the small blind and Villain2 calls.
                var liveHand = LiveHands.ThreeSeatHand(3101);
                var hand = new LiveActionsToHandConverter().Convert(liveHand);
                new LiveAutoImportService().ImportLiveHand("Hand #3101", hand, liveHand);

                // Hands, VPIP (an expression stat over the folds at the first decision) and PFR.
                object[] GetValues(string nickname)
                {
                    var data = Workflow.Get<PsdCache>().GetPsd(nickname.ToNicknameRoom(Rooms.PokerMaster)).GetGameTypeDataFull(gameType.Id);
                    // Each cell maps by its content type. The hands counter gives the int hand
                    // count, an expression stat gives the double from evaluating its formula over
                    // the data, and any other stat cell gives its formatted value string.
                    return cells.Select(x => x.Content is HandsCounterCellContent ? data.HandsCount
                        : x.Content is StatCellContent<ExpressionStat> expression ? ExpressionHelper.TryEvaluate(expression.EntityId.GetEntity<ExpressionStat>().Expression, data)
                        : (object)data.GetStatData(((StatCellContent)x.Content).EntityId).StatValue.ValueString).ToArray();
                }
                // Hero raised, so VPIP is 100 and PFR shows "99", as a full 4 of 4 does in
                // StatCellValueTests.
                Assert.Equal(new object[] { 1, 100d, "99" }, GetValues("Hero"));
                Assert.Equal(new object[] { 1, 0d, "0" }, GetValues("Villain1"));
                // Villain2 called without raising, so VPIP is 100 but PFR is "0".
                Assert.Equal(new object[] { 1, 100d, "0" }, GetValues("Villain2"));
                // The hand plot shows the same VPIP and PFR.
                Assert.Equal((100d, 100d), HandPlotInfo.FromHand(hand).Players.Where(x => x.IsHero).Select(x => (x.Vpip, x.Pfr)).Single());
            }
            finally
            {
                DirectoryHelper.DataDirectory = dataDirectory;
                ConfigGameTypes.I.GameTypes.Clear();
                ConfigGameTypes.I.GameTypes.AddRange(gameTypes);
            }
        }
    }
}
