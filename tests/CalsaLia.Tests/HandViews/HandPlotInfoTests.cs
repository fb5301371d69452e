/*
 * Builds hands with HandViewsHands and checks what HandPlotInfo.FromHand reports. Per street it
 * gives the pot, the players left, the board and the actions; a run of folds is one entry in the
 * compact view and separate entries in the expanded one. It also gives the showdown results with
 * hand values, and the players. The last test checks that HandPlotViewLoc finds texts whatever
 * their casing.
 */
using System.Linq;
using Xunit;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace CalsaLia.Tests.HandViews
{
    // The hand plot reads the players' VPIP and PFR in the HUD's game type (shared settings).
    [Collection("DataDirectory")]
    public class HandPlotInfoTests
    {
        /// <summary>
        /// Unpacks an action into a tuple that is easy to compare, failing the test unless it is a
        /// single action.
        /// </summary>
        private static (string, ActionTypes, double, bool) Single(IActionHandPlotInfo action)
        {
            var single = Assert.IsType<SingleActionHandPlotInfo>(action);
            return (single.Nickname, single.Type, single.Amount, single.IsAllin);
        }

        [Fact]
        public void FoldsInARowAreToldAsOneAndTheRaiserWinsTheBlinds()
        {
            var info = HandPlotInfo.FromHand(HandViewsHands.RaiseAndTwoFolds("hero", "sb", "bb"));

            var preflop = Assert.Single(info.StreetInfos);
            Assert.Equal((Streets.Preflop, 1.5, 1.5, 3, ""), (preflop.Street, preflop.Pot, preflop.PotInBb, preflop.PlayersCount, preflop.Board));
            Assert.Collection(preflop.Actions,
                x => Assert.Equal(("hero", ActionTypes.Raise, 3.0, false), Single(x)),
                x => Assert.Equal(2, Assert.IsType<MultipleFoldsActionHandPlotInfo>(x).FoldsCount));
            Assert.Equal(new[] { "hero", "sb", "bb" }, info.ExpandedStreetInfos.Single().Actions.Select(x => Single(x).Item1));

            Assert.False(info.Showdown.HasShowdown);
            // The button wins the 1.5 of blinds, and each blind loses what it posted.
            Assert.Equal(new[] { ("hero", true, 1.5), ("sb", false, -0.5), ("bb", false, -1.0) },
                info.Showdown.PlayerResults.Select(x => (x.Nickname, x.IsWinner, x.AmountWon)));
            Assert.Equal((3, true, "hero"), (info.PlayersCount, info.GetPlayer("hero").IsHero, info.Players.Single(x => x.Position == Positions.BTN).Nickname));
        }

        [Fact]
        public void AnAllinOnTheFlopRunsTheBoardOutToAShowdownOfMadeHands()
        {
            var hand = HandViewsHands.NewHand(
                    HandViewsHands.Player("utg", 1, Positions.UTG, 100),
                    HandViewsHands.Player("hero", 2, Positions.BTN, 100, hero: true, cards: "AhKh"),
                    HandViewsHands.Player("sb", 3, Positions.SB, 100, sb: true),
                    HandViewsHands.Player("bb", 4, Positions.BB, 100, bb: true, cards: "QcQd"))
                .Act(Streets.Preflop, "utg", ActionTypes.Fold)
                .Act(Streets.Preflop, "hero", ActionTypes.Raise, 3)
                .Act(Streets.Preflop, "sb", ActionTypes.Fold)
                .Act(Streets.Preflop, "bb", ActionTypes.Call, 2)
                .Act(Streets.Flop, "bb", ActionTypes.Check)
                .Act(Streets.Flop, "hero", ActionTypes.Bet, 4)
                .Act(Streets.Flop, "bb", ActionTypes.Raise, 97)
                .Act(Streets.Flop, "hero", ActionTypes.Call, 93);
            hand.Board = "AsKd7c2h9s";
            // Hero collects the whole pot. Having put in 100, its result is +100.5, while bb,
            // which also put in 100, loses 100.
            hand.Players[1].AmountCollected = 200.5;

            var info = HandPlotInfo.FromHand(hand.Processed());

            // Pots are counted as each street starts. Preflop it is the blinds, 1.5. The flop adds
            // 3 from each of hero and bb to the small blind's 0.5, making 6.5. The turn adds 97
            // from each, making 200.5.
            Assert.Equal(new[] { (Streets.Preflop, 1.5, 4, ""), (Streets.Flop, 6.5, 2, "AsKd7c"), (Streets.Turn, 200.5, 2, "AsKd7c2h"), (Streets.River, 200.5, 2, "AsKd7c2h9s") },
                info.StreetInfos.Select(x => (x.Street, x.Pot, x.PlayersCount, x.Board)));
            // Folds apart from each other stay apart.
            Assert.Equal(4, info.StreetInfos[0].Actions.Count);
            // The raise to 97 and the call of 93 bring each player's flop total to 97; with 3 put
            // in preflop that is the whole stack of 100, so both are all-in.
            Assert.Equal(new[] { ("bb", ActionTypes.Check, 0.0, false), ("hero", ActionTypes.Bet, 4.0, false), ("bb", ActionTypes.Raise, 97.0, true), ("hero", ActionTypes.Call, 93.0, true) },
                info.StreetInfos[1].Actions.Select(Single));
            // With both players all-in the river has no actions; only its card is dealt.
            Assert.Empty(info.StreetInfos[3].Actions);

            Assert.True(info.Showdown.HasShowdown);
            // AK on this board makes two pair, which beats the pair of queens.
            Assert.Equal(new[] { ("hero", "AhKh", (PokerHands?)PokerHands.TwoPair, true, 100.5), ("bb", "QcQd", PokerHands.OnePair, false, -100.0) },
                info.Showdown.PlayerResults.Select(x => (x.Nickname, x.PocketCards, x.HandValue, x.IsWinner, x.AmountWon)));
            Assert.Equal("AhKh", info.GetHerosCards());
        }

        [Fact]
        public void TextsAreFoundWhateverCaseTheTitleCasingLeaves()
        {
            // Lookup ignores case, so a title-cased key finds its lower-case text, and an enum
            // name finds its display text.
            Assert.Equal("raises to", "Raises to".HandPlotViewLoc());
            Assert.Equal("and is all-in", "and is all-in".HandPlotViewLoc());
            Assert.Equal("Two pair", PokerHands.TwoPair.ToString().HandPlotViewLoc());
        }
    }
}
