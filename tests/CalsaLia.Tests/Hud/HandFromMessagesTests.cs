/*
 * Builds Hand objects from parsed live messages. HandFromMessageManager takes
 * DynamicMessagesSequence items for one room, places each by its index on the table, and returns
 * the table's hand so far. TableDynamicHandsFlow follows the hero's fold across the hands of a
 * table. The caption helper goes from raw strings straight to processed hands. The title helpers
 * read a table name and stakes from a window title and decide whether that title fits a hand's
 * stakes.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.OCR.TableTitleOCR;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Hud
{
    // Message strings as MainWindow receives them (see DynamicMessagesTests). The parser keeps
    // game numbers for good, so each test uses its own.
    public class HandFromMessagesTests
    {
        private static string Msg(params string[] fields) => string.Join("\x1f", fields);

        private static string Seats(params string[] seats) => string.Join("\x1e", seats.Select(s => s.Replace('|', '\x1d')));

        /// <summary>
        /// Each part comes from its factory for the same room: the manager needs a hero name
        /// provider, a title parser and a title check.
        /// </summary>
        private static HandFromMessageManager Manager(Rooms room, SideSoftware sideSoftware) =>
            new HandFromMessageManager(room, sideSoftware, HeronameProviderFactory.GetHeronameProvider(room),
                TableTitleDataHelperFactory.GeTableTitleDataHelper(room), VerifyTableTitleFactory.GetVerifyTableTitle(room));

        // As MainWindow builds them: each parsed message with its index on the table.
        private static DynamicMessagesSequence Sequence(string msg, int indexOnTable) =>
            new DynamicMessagesSequence(DynamicMessageParser.Parse(msg, SideSoftware.Pokerstars), null, SideSoftware.Pokerstars, 0, indexOnTable);

        [Fact]
        public void StartHandActionsAndDealsBuildTheTablesHand()
        {
            // ConfigRooms.I is shared, so the hero name set here is removed in finally. Without it
            // a hand has no hero, as the next test shows.
            ConfigRooms.I.Heronames[Rooms.PokerStars] = "Hero";
            try
            {
                var manager = Manager(Rooms.PokerStars, SideSoftware.Pokerstars);
                string[] messages =
                {
                    Msg("StartHand", "7001", "5001", "0.5", "1", "0", "6",
                        Seats("0|Bb|100|0|1", "1|Sb|100|1|1", "2|Hero|200|2|1", "3|Away|500|3|0")),
                    Msg("Action", "7001", "Hero", "4", "3"),
                    Msg("Action", "7001", "Sb", "1"),
                    Msg("Action", "7001", "Bb", "2", "2"),
                    Msg("Deal", "7001", "1", "Ah", "Kd7c"),
                    Msg("Action", "7001", "Bb", "8"),
                    Msg("Action", "7001", "Hero", "16", "4")
                };

                Hand hand = null;
                DynamicMessagesSequence last = null;
                // Indexes run 1, 2, 3 in arrival order. Each GetHand returns the hand rebuilt from
                // the messages so far.
                for (int i = 0; i < messages.Length; i++)
                    hand = manager.GetHand(last = Sequence(messages[i], i + 1));
                // Processing fills the derived values, such as the effective pot and stack checked
                // at the end.
                hand.Process(new RegHelper_EveryoneFish());

                Assert.True(hand.IsDynamic);
                Assert.Same(last, hand.DynamicMessage);
                Assert.Equal((7001L, (IntPtr)5001, Rooms.PokerStars, 1.0), (hand.GameNumber, hand.TableHwnd, hand.Room, hand.BBAmount));
                // No title was supplied, so the title stays null.
                Assert.Null(hand.TableTitle);
                Assert.Equal(new[] { "Bb", "Sb", "Hero", "Away" }, hand.Players.Select(x => x.Nickname));
                PlayerInHand hero = hand.HeroPlayer;
                // Position code 2 makes the hero the button and dealer, and seat index 2 becomes
                // seat 3.
                Assert.Equal((3, Positions.BTN, true, true), (hero.SeatNmb, hero.Position, hero.IsDealer, hand.HasHero));
                Assert.True(hand.Players[0].PostedBigBlindFirst && hand.Players[1].PostedSmallBlindFirst && hand.Players[3].IsSittingOut);
                Assert.Equal("Preflop Flop", string.Join(" ", hand.StreetDatas.Select(x => x.Street)));
                // Blind posts are not listed as actions; type codes 4, 1 and 2 give raise, fold
                // and call.
                Assert.Equal("Raise Fold Call", string.Join(" ", hand.StreetDatas[0].Actions.Select(x => x.Type)));
                Assert.Equal("AhKd7c", hand.Board);

                // The player sitting out is nobody's opponent: the hero's stack is covered by Bb's.
                ActionInHand heroBet = hand.StreetDatas[1].Actions[1];
                // The pot before the bet is 3 + 0.5 + 3 = 6.5. The effective stack is Bb's 100 - 3
                // = 97 against the hero's 200 - 3 = 197, since Sb has folded.
                Assert.Equal((4.0, 6.5, 97.0), (heroBet.Amount, heroBet.EffPotBeforeAction, heroBet.EffStacksize));
            }
            finally
            {
                ConfigRooms.I.Heronames.Remove(Rooms.PokerStars);
            }
        }

        [Fact]
        public void SequencesTakeTheirTablePlaceAndANewHandDropsTheOldOne()
        {
            var manager = Manager(Rooms.PokerStars, SideSoftware.Pokerstars);
            var start = Sequence(Msg("StartHand", "7011", "5011", "1", "2", "0", "2", Seats("0|A|100|0|1", "1|B|100|1|1")), 1);
            var call = Sequence(Msg("Action", "7011", "B", "2", "1"), 3);
            var raise = Sequence(Msg("Action", "7011", "A", "4", "6"), 2);

            // Without a StartHand for the table the manager throws, yet the call is still kept and
            // shows up later.
            Assert.Throws<InvalidOperationException>(() => manager.GetHand(call));
            manager.GetHand(start);
            Hand hand = manager.GetHand(raise);
            // The raise, with index 2, goes before the call, with index 3, even though it arrived
            // after it.
            Assert.Equal(new[] { "A", "B" }, hand.StreetDatas[0].Actions.Select(x => x.Nickname));
            // No hero name is configured for this room in this test.
            Assert.False(hand.HasHero);

            var next = Sequence(Msg("StartHand", "7012", "5011", "1", "2", "0", "2", Seats("0|A|100|0|1", "1|B|100|1|1")), 4);
            // A StartHand of a new game on the same handle starts a fresh hand, so the earlier
            // actions are gone.
            Assert.Empty(manager.GetHand(next).StreetDatas[0].Actions);
        }

        private static Hand FlowHand(long gameNumber, params ActionTypes[] heroActions)
        {
            // Builds a one-player hand whose preflop holds only the given hero actions.
            var hand = new Hand { GameNumber = gameNumber, Players = { new PlayerInHand { Nickname = "Hero", IsHero = true } } };
            hand.StreetDatas.Add(new StreetData { Street = Streets.Preflop });
            hand.StreetDatas[0].Actions.AddRange(heroActions.Select(x => new ActionInHand { Nickname = "Hero", Type = x }));
            return hand;
        }

        [Fact]
        public void HandsFlowRemembersTheHerosFoldUntilTheNextGame()
        {
            var flow = new TableDynamicHandsFlow();

            // A hand of game 1 without a hero fold leaves the flag off. The same game sent again
            // with the fold sets it.
            flow.OnDynamicHandReceived(FlowHand(1, ActionTypes.Call));
            Assert.False(flow.IsHerosFoldHappened);

            Hand folded = FlowHand(1, ActionTypes.Call, ActionTypes.Fold);
            flow.OnDynamicHandReceived(folded);
            Assert.True(flow.IsHerosFoldHappened);
            Assert.Equal(1, flow.CurrentGamenumber);
            Assert.Same(folded, flow.GetLastHand());

            // A hand with a new game number clears the flag and becomes the current game.
            flow.OnDynamicHandReceived(FlowHand(2));
            Assert.False(flow.IsHerosFoldHappened);
            Assert.Equal(2, flow.CurrentGamenumber);
        }

        [Fact]
        public void PartyCaptionsGiveAProcessedHandOnceItsStartHandIsIn()
        {
            var helper = new PartyPokerDynamicHandHelper();

            // An action before its StartHand yields no hand; it is held and appears once the start
            // arrives.
            Assert.Null(helper.OnReceived(Msg("Action", "7021", "Villain", "4", "300")));

            Hand hand = helper.OnReceived(Msg("StartHand", "7021", "1B2C", "50", "100", "0", "6", "Hero",
                Seats("0|Hero|10000|0|1", "1|Villain|10000|2|1")));
            Assert.Equal(((IntPtr)0x1B2C, Rooms.PartyPoker, "Hero"), (hand.TableHwnd, hand.Room, hand.HeroPlayer.Nickname));
            ActionInHand raise = hand.StreetDatas[0].Actions.Single();
            // Amounts are in cents: 300 becomes a raise of 3.0, with 1.0 to call, which is the big
            // blind of 100 cents.
            Assert.Equal(("Villain", 3.0, 1.0), (raise.Nickname, raise.Amount, raise.AmountToCall));

            // A later deal returns the same table's hand with the board added.
            hand = helper.OnReceived(Msg("Deal", "7021", "1", "2c3d4h"));
            Assert.Equal("2c3d4h", hand.Board);
        }

        [Theory]
        [InlineData("Halley II - $0.01/$0.02 USD - No Limit Hold'em", "Halley II", 0.02, true)]
        [InlineData("Halley II - $0.02/$0.05 USD - No Limit Hold'em", "Halley II", 0.05, false)]
        [InlineData("Tournament 3021 Table 4 - Blinds 1,000/2,000", "Tournament 3021 Table 4", 2000, false)]
        [InlineData("Aachen", "Aachen", 0, true)]
        public void TableTitleGivesNameAndStakesAndBelongsToTheHandOfItsStakes(string title, string tableName, double bb, bool isHandTitle)
        {
            // The parser reads the table name and the big blind, and the check compares the parsed
            // stakes with a 0.01/0.02 hand. Thousands separators are read, so 2,000 gives 2000. A
            // title with no stakes gives 0 and is still accepted.
            TableTitleData data = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PokerStars).GetTableTitleData(title);

            Assert.Equal((tableName, bb), (data.TableName, data.BBAmount));
            Assert.Equal(isHandTitle, VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.PokerStars)
                .IsHandTitle(data, new Hand { SBAmount = 0.01, BBAmount = 0.02 }));
        }
    }
}
