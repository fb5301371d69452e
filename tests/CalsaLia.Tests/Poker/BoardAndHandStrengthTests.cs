/*
 * Exercises the board texture masks for each street, the filter check that combines hand-strength
 * cells through a boolean expression, the hand value evaluator and the draw finder. A board mask
 * reads only the cards up to its street, so a three-card board gives an empty turn mask. A
 * HandStrengthProxy holds cells keyed by letter and an expression over those letters. The analyzer
 * evaluates each cell against a player's hand and then combines the results through the
 * expression.
 */
using System.Collections.Generic;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Xunit;

namespace CalsaLia.Tests.Poker
{
    public class BoardAndHandStrengthTests
    {
        [Fact]
        public void BoardToMaskConverter_DescribesEachStreet()
        {
            // The flop K-9-8 has two hearts and a connected 9-8, and the turn 7h is the third
            // heart. The river T runs T-9-8-7 and becomes the second-highest rank after K.
            var board = new Board("Kh9h8d7hTc");

            Assert.Equal(FlopBoard.HighCardK | FlopBoard.SecondCard9 | FlopBoard.ThirdCard8
                         | FlopBoard.ExactlyTwoCardsOfOneSuit | FlopBoard.AnyTwoCardsAreConnected,
                BoardToMaskConverter.GetFlopMask(board));
            Assert.Equal(TurnBoard.TurnCard72 | TurnBoard.HighCardK | TurnBoard.SecondCard9
                         | TurnBoard.TurnIsTheThirdCardOfSuit | TurnBoard.AtLeast2CardsWith1Gap,
                BoardToMaskConverter.GetTurnMask(board));
            Assert.Equal(RiverBoard.RiverCardT | RiverBoard.HighCardK | RiverBoard.SecondCardT | RiverBoard.FourCardsInARow,
                BoardToMaskConverter.GetRiverMask(board));
            Assert.Equal((TurnBoard)0, BoardToMaskConverter.GetTurnMask(new Board("Kh9h8d")));
        }

        /// <summary>
        /// For 9h9d5c the second card is 5, in the 7–2 bucket, and no third-card bit is set because
        /// only two distinct ranks exist; trips set neither.
        /// </summary>
        [Theory]
        [InlineData("9h9d5c", FlopBoard.HighCard9 | FlopBoard.SecondCard72 | FlopBoard.BoardPairedAboveThirdCard | FlopBoard.AllThreeCardsOfDifferrentSuit)]
        [InlineData("5h5d9c", FlopBoard.HighCard9 | FlopBoard.SecondCard72 | FlopBoard.BoardPairedBelowThirdCard | FlopBoard.AllThreeCardsOfDifferrentSuit)]
        [InlineData("QsQhQd", FlopBoard.HighCardQ | FlopBoard.ThreeOnBoard | FlopBoard.AllThreeCardsOfDifferrentSuit)]
        [InlineData("Js9s7s", FlopBoard.HighCardJ | FlopBoard.SecondCard9 | FlopBoard.ThirdCard72 | FlopBoard.AllThreeCardsOfOneSuit
                              | FlopBoard.CardsAreInARow2Gap | FlopBoard.TwoCardsAreGapped)]
        public void FlopMask_SecondAndThirdCardsAreTheNextDistinctRanks(string cards, FlopBoard expected)
        {
            Assert.Equal(expected, BoardToMaskConverter.GetFlopMask(new Board(cards)));
        }

        [Theory]
        [InlineData("5h5d5c5s2d", RiverBoard.xxxxy)]
        [InlineData("2h3h4h5h6h", RiverBoard.StraightOnBoard | RiverBoard.FiveFlushCardOnBoard | RiverBoard.FourFlushCardsOnBoard)]
        [InlineData("Ah2c3d5hKs", RiverBoard.FourCardInRowWith1Gap)]
        public void RiverMask_PairingFlushAndRunRules(string cards, RiverBoard expectedBits)
        {
            // Only the listed bits are compared, so a mask may carry others. The A-2-3-5 board
            // counts the ace low as a four-card run with one gap.
            Assert.Equal(expectedBits, BoardToMaskConverter.GetRiverMask(new Board(cards)) & expectedBits);
        }

        [Fact]
        public void HandStrengthAnalyzer_ChecksAPlayersHandAgainstTheFilter()
        {
            // On the flop Kd9h4h, Hero's AhKh makes top pair and a four-heart flush draw, while
            // the villain has no known pocket cards.
            var hand = new Hand { Board = "Kd9h4h2c7s" };
            hand.Players.Add(new PlayerInHand { Nickname = "hero", PocketCards = new PocketCards("AhKh") });
            hand.Players.Add(new PlayerInHand { Nickname = "villain" });
            var analyzer = new HandStrengthAnalyzer(hand);

            // Cell A matches when the hand has any one of its hand value bits, since hero holds
            // top pair but no overpair.
            var topPairWithFlushDraw = Proxy("A && B",
                ("A", new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPair | HandValues.OverPair }),
                ("B", new HandStrengthCardCell { FlopHandValueMask = HandValues.FlushDraw, FlopBoardMask = FlopBoard.HighCardK }));
            var noFlushDraw = Proxy("A && !B", topPairWithFlushDraw.Cells["A"], topPairWithFlushDraw.Cells["B"]);

            Assert.True(analyzer.HitsCase(topPairWithFlushDraw, "hero"));
            Assert.False(analyzer.HitsCase(noFlushDraw, "hero"));
            Assert.False(analyzer.HitsCase(topPairWithFlushDraw, "villain"));
            // A player not in the hand hits only a filter that puts no limit on the hand.
            Assert.False(analyzer.HitsCase(noFlushDraw, "nobody"));
            Assert.True(analyzer.HitsCase(Proxy(""), "nobody"));

            var riverTwoPair = Proxy("C", ("C", new HandStrengthCardCell { RiverHandValueMask = HandValues.TwoPair }));
            // Hero has only a pair of kings on the river, so Case is false while Opp is still
            // true.
            var caseOpp = analyzer.CheckHandForFilter(riverTwoPair, "hero");
            Assert.False(caseOpp.Case);
            Assert.True(caseOpp.Opp);
        }

        [Theory]
        [InlineData("9s9c", "9dKh4c", Streets.Flop, HandValues.Set)]
        [InlineData("QsQc", "9dJh4c", Streets.Flop, HandValues.OverPair)]
        [InlineData("Ts9c", "KdTh4c", Streets.Flop, HandValues.MiddlePair)]
        [InlineData("As2c", "KdTh4c7s", Streets.Turn, HandValues.HighCard)]
        [InlineData("AsKc", "QdJh7c", Streets.Flop, HandValues.Gutshot)]
        [InlineData("Ah2h", "KhTh4h", Streets.Flop, HandValues.Flush)]
        [InlineData("Ac2c", "KhTh4h5h6h", Streets.River, HandValues.HighCard)]
        [InlineData("Kc7d", "KhKs7h", Streets.Flop, HandValues.FullHouse)]
        [InlineData("Jh7h", "JsJd4h", Streets.Flop, HandValues.Trips | HandValues.BackdoorFlushDraw)]
        [InlineData("Jh7h", "JsJd4h2c", Streets.Turn, HandValues.Trips)]
        [InlineData("Jh7h", "JdJs4h2h", Streets.Turn, HandValues.Trips | HandValues.FlushDraw)]
        public void HandValueEvaluator_TakesTheMadeHandAHoleCardMakesAndTheDraws(string pocket, string board, Streets street, HandValues expected)
        {
            // A flush made by the board alone leaves Ac2c at HighCard, while Ah2h joining three
            // board hearts makes a Flush. The backdoor flush draw counts only on the flop.
            Assert.Equal(expected, HandValueEvaluator.GetHandValueMask(new PocketCards(pocket).ListCards, new Board(board), street));
        }

        [Theory]
        [InlineData("9h8h", "Th7c2h", true, true, false)]
        [InlineData("9c8d", "Jh7c2s", false, false, true)]
        [InlineData("As5c", "4h3d9s", false, false, true)]
        [InlineData("AhKh", "Qh7h2c", true, false, false)]
        [InlineData("9c8d", "Jh7c2s4d5h", false, false, false)]
        [InlineData("Ah9c", "JdQhKs", false, false, true)]
        public void DrawEvaluate_FindsFlushAndStraightDraws(string hero, string board, bool flushDraw, bool straightDraw, bool gutshot)
        {
            // The board is parsed with PocketCards only to get its card list. On a five-card board
            // no draw is reported, and A-K-Q-J, which needs a ten, counts as a gutshot rather than
            // a straight draw.
            var result = new DrawEvaluate_Holdem(new PocketCards(hero).ListCards, new PocketCards(board).ListCards).Evaluate();

            Assert.Equal((flushDraw, straightDraw, gutshot), (result.FlushDraw, result.StraightDraw, result.Gutshot));
        }

        /// <summary>
        /// Builds a proxy with the expression and adds each cell under its key.
        /// </summary>
        private static HandStrengthProxy Proxy(string expression, params (string Key, HandStrengthCardCell Cell)[] cells)
        {
            var proxy = new HandStrengthProxy { Exression = expression };
            foreach (var cell in cells)
                proxy.Cells.Add(cell.Key, cell.Cell);
            return proxy;
        }

        /// <summary>
        /// Names the two cells A and B, so a new expression can reuse the cells of another proxy.
        /// </summary>
        private static HandStrengthProxy Proxy(string expression, HandStrengthCardCell a, HandStrengthCardCell b)
        {
            return Proxy(expression, ("A", a), ("B", b));
        }
    }
}
