/*
 * Checks the live side of the program end to end: recorded live actions become a processed Hand
 * and two hand-history texts, seat state snapshots become actions, showdown pots go to winners,
 * and seats convert between the live and hand models. LiveHands supplies a three-seat hand keyed
 * by game number. In the text test, the post-processor's output feeds the first text converter and
 * the Hand converter; that Hand is then mapped back through InitialSeatStateLive and
 * StreetActionsLive into a HandStateLive for the second converter. AssertLinesInOrder treats each
 * expected block as a subsequence of the full text.
 */
using System;
using System.Linq;
using CalsaLiaLive.LiveActions;
using Common;
using Xunit;
using ZenreVex.Live;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Live
{
    public class LiveHandConversionTests
    {
        [Fact]
        public void LiveActions_BecomeAProcessedHand_AndAnActionWithoutTypeThrows()
        {
            // The actions go straight to the converter here, without the LiveActionPostProcessor
            // that the next test runs first; game number 1001 is the one later printed as the
            // hand's ID.
            var hand = new LiveActionsToHandConverter().Convert(LiveHands.ThreeSeatHand(1001));

            Assert.Equal((Rooms.PokerMaster, true, "Hero", "Table A"), (hand.Room, hand.IsLive, hand.Heroname, hand.TableName));
            Assert.Equal("Preflop Flop Turn River", string.Join(" ", hand.StreetDatas.Select(x => x.Street)));
            // The board is kept as one string of two-character cards, five cards here; the flop,
            // at index 1 of StreetDatas, exposes only the first three.
            Assert.Equal("AhKd7c2s9h", hand.Board);
            Assert.Equal("Ah Kd 7c", string.Join(" ", hand.StreetDatas[1].StreetBoardCards));
            // A turn street built with no actions and the whole board takes the fourth card, "2s",
            // as its own street card.
            Assert.Equal("2s", new StreetActionsLive(Streets.Turn).ToStreetData(new string[0], new Board(hand.Board)).BoardStreetCard.ToString());
            // Only the three voluntary actions are listed preflop, starting with Villain1 on the
            // button; the posted blinds are not among them.
            Assert.Equal(new[] { "Villain1", "Hero", "Villain2" }, hand.StreetDatas[0].Actions.Select(x => x.Nickname));
            Assert.Equal("BTN SB BB", string.Join(" ", hand.Players.Select(x => x.Position)));
            Assert.Equal("AsJd", hand.GetPlayer(3).PocketCards.AbbreviationAhJs);
            Assert.Equal("AcKc", hand.HeroPlayer.PocketCards.AbbreviationAhJs);
            // Villain2 calls 4 more preflop, and only the 10 left of the 20 on the river.
            Assert.Equal(4, hand.StreetDatas[0].Actions[2].AmountToCall);
            Assert.Equal(10, hand.StreetDatas[3].Actions[1].AmountToCall);

            // A second hand, numbered 1002, gets one more action for seat 2 built with a null
            // type, and converting it must throw InvalidOperationException.
            var untyped = LiveHands.ThreeSeatHand(1002);
            untyped.Actions.Add(LiveHands.Act(2, null));
            Assert.Throws<InvalidOperationException>(() => new LiveActionsToHandConverter().Convert(untyped));
        }

        [Fact]
        public void OneHand_AsWpnText_AndAsPokerStarsText()
        {
            var actions = new LiveActionPostProcessor().Process(LiveHands.ThreeSeatHand(1001));
            // The string given to the converter is printed in front of the table name, which gives
            // "1/2 PM Table A" in the game line.
            var wpn = new WPNLiveHhConverter("PM ").Convert(actions).ToString();

            // Sizes are written differently in the two formats. Here Hero's raise is shown as the
            // 5 added over the posted small blind of 1. The second text shows the same action as a
            // raise of 4 over the big blind of 2, to a total of 6. Villain2 adds 4 to its posted 2
            // in both.
            AssertLinesInOrder(wpn,
                "Game started at: 2024/05/06 07:08:09",
                "Game ID: 1001 1/2 PM Table A (Hold'em) 3-max",
                "Seat 1 is the button",
                "Seat 2: Hero (100).",
                "Player Hero has small blind (1)",
                "Player Villain1 received a card.",
                "Player Hero received card: [Ac]",
                "Player Hero received card: [Kc]",
                "Player Villain1 folds",
                "Player Hero raises (5)",
                "Player Villain2 calls (4)",
                "*** FLOP ***: [Ah Kd 7c]",
                "*** RIVER ***: [Ah Kd 7c 2s] [9h]",
                "Player Villain2 calls (10)",
                "Uncalled bet (10) returned to Hero",
                "------ Summary ------",
                "Pot: 40. Rake 0",
                "Board: [Ah Kd 7c 2s 9h]",
                "Player Villain1 doesn't show cards. Bets: 0. Collects: 0. Wins: 0",
                "*Player Hero shows: [Ac Kc]. Bets: 0. Collects: 40. Wins: 0",
                "Player Villain2 shows: [As Jd]. Bets: 0. Collects: 0. Wins: 0");

            // The same hand as a live hand state, built from the Hand through the seat and street
            // conversions.
            var hand = new LiveActionsToHandConverter().Convert(actions);
            // Both blind amounts are passed per seat so that FromPlayerInHand can set each seat's
            // opening bet from its blind flags, as the last test shows for a big blind.
            var initial = new InitialHandStateLive
            {
                GameNumber = hand.GameNumber,
                SBAmount = hand.SBAmount,
                BBAmount = hand.BBAmount,
                StartDate = hand.DatePlayed,
                TableName = hand.TableName,
                TableSize = hand.TableSize,
                Seats = hand.Players.ToList(x => InitialSeatStateLive.FromPlayerInHand(x, hand.SBAmount, hand.BBAmount))
            };
            var state = new HandStateLive(initial) { StreetActions = hand.StreetDatas.ToList(x => StreetActionsLive.FromStreetData(x, initial)) };
            state.Board.Board = new Board(hand.Board);
            var pokerStars = new PokerStarsLiveHhConverter().Convert(state);

            // This converter ends lines with "\n", so they become Environment.NewLine before
            // AssertLinesInOrder splits on it; where the newline is "\r\n" the text would
            // otherwise stay a single line.
            AssertLinesInOrder(pokerStars.Replace("\n", Environment.NewLine),
                "PokerStars Hand #1001:  Hold'em No Limit ($1/$2 USD) - 2024/05/06 07:08:09",
                "Table 'Table A' 3-max Seat #1 is the button",
                "Hero: posts small blind $1",
                "Dealt to Hero [Ac Kc]",
                "Villain1: folds",
                "Hero: raises $4 to $6",
                "Villain2: calls $4",
                "*** TURN *** [Ah Kd 7c] [2s]",
                "Villain2: calls $10",
                "Uncalled bet ($10) returned to Hero",
                "*** SHOW DOWN ***",
                "Villain2: shows [As Jd]",
                "Hero collected $40 from pot",
                "*** SUMMARY ***",
                "Total pot $40 | Rake $0",
                "Board [Ah Kd 7c 2s 9h]",
                "Seat 1: Villain1 folded",
                "Seat 2: Hero showed [Ac Kc] and won ($40)",
                "Seat 3: Villain2 mucked [As Jd]");
        }

        [Fact]
        public void SeatStateBuilder_DerivesActions_AndRefusesASkippedStreetOrAnUncalledBet()
        {
            var initial = new InitialHandStateLive { SBAmount = 1, BBAmount = 2, TableSize = 3 };
            initial.Seats.Add(new InitialSeatStateLive { SeatNmb = 0, Nickname = "A", Stacksize = 100, IsDealer = true });
            initial.Seats.Add(new InitialSeatStateLive { SeatNmb = 1, Nickname = "B", Stacksize = 100, PostedSmallBlind = true, InitialBetAmount = 1 });
            initial.Seats.Add(new InitialSeatStateLive { SeatNmb = 2, Nickname = "C", Stacksize = 100, PostedBigBlind = true, InitialBetAmount = 2 });
            // The starting snapshots already hold the posted blinds, so the first changes are
            // measured from bets of 0, 1 and 2.
            var builder = new HandLiveBuilder
            {
                HandState = new HandStateLive(initial),
                SeatsStates = new[] { new SeatStateLive { SeatNmb = 0 }, new SeatStateLive { SeatNmb = 1, BetAmount = 1 }, new SeatStateLive { SeatNmb = 2, BetAmount = 2 } }
            };

            // A goes from 0 to 6 while facing the big blind of 2, which the builder records as a
            // raise of 6.
            builder.HandleSeatStateChanged(new SeatStateLive { SeatNmb = 0, BetAmount = 6 });
            builder.HandleSeatStateChanged(new SeatStateLive { SeatNmb = 1, BetAmount = 1, IsFolded = true });
            // C goes from 2 to 6, which is recorded as a call of the 4 it added rather than of the
            // new total.
            builder.HandleSeatStateChanged(new SeatStateLive { SeatNmb = 2, BetAmount = 6 });
            // Four board cards while still preflop would skip the flop, so the builder throws; the
            // state stays usable, since the flop change right after succeeds.
            Assert.Throws<InvalidOperationException>(() => builder.OnStreetChanged("AhKd7c2s", true));
            builder.OnStreetChanged("AhKd7c", true);
            // This is the first money on the new street, so it is recorded as a Bet of 4 on the
            // flop.
            builder.HandleSeatStateChanged(new SeatStateLive { SeatNmb = 2, BetAmount = 4 });

            Assert.Equal(new[] { (ActionTypes.Raise, 6.0), (ActionTypes.Fold, 0.0), (ActionTypes.Call, 4.0) }, builder.HandState.StreetActions[0].Actions.Select(x => (x.ActionType, x.Amount)));
            Assert.Equal((Streets.Flop, ActionTypes.Bet), (builder.HandState.CurrentStreet, builder.HandState.StreetActions[1].Actions[0].ActionType));
            Assert.True(builder.HandState.IsFolded(1));
            // C's flop bet is not called yet and nobody is all-in.
            Assert.Throws<InvalidOperationException>(() => builder.OnStreetChanged("AhKd7c2s", true));
        }

        [Fact]
        public void Winners_TakeTheirSidePots_AndEqualHandsSplit()
        {
            // A is all-in for 10 with aces, B and C for 30 with kings and the same kickers.
            var initial = new InitialHandStateLive { SBAmount = 1, BBAmount = 2, TableSize = 3 };
            initial.Seats.Add(new InitialSeatStateLive { SeatNmb = 0, Nickname = "A", Stacksize = 10, IsDealer = true, PocketCards = new PocketCards("AhAd") });
            initial.Seats.Add(new InitialSeatStateLive { SeatNmb = 1, Nickname = "B", Stacksize = 30, InitialBetAmount = 1, PocketCards = new PocketCards("KhKd") });
            initial.Seats.Add(new InitialSeatStateLive { SeatNmb = 2, Nickname = "C", Stacksize = 30, InitialBetAmount = 2, PocketCards = new PocketCards("KsKc") });
            var state = new HandStateLive(initial);
            state.AddAction(new ActionDataLive { SeatNmb = 0, ActionType = ActionTypes.Raise, Amount = 10 });
            state.AddAction(new ActionDataLive { SeatNmb = 1, ActionType = ActionTypes.Raise, Amount = 30 });
            // C's call of 28 tops its posted 2 up to 30, matching B.
            state.AddAction(new ActionDataLive { SeatNmb = 2, ActionType = ActionTypes.Call, Amount = 28 });
            state.Board.Board = new Board("2c7d9hJs3s");

            // A's 10 from each of the three seats makes a main pot of 30, which A wins with aces.
            // The other 20 from B and 20 from C form a side pot of 40, split 20 and 20 because
            // both pairs of kings play the same board.
            Assert.Equal(new[] { ("A", 30.0), ("B", 20.0), ("C", 20.0) }, state.CalculateWinners().Select(x => (x.Nickname, x.Pot)));
        }

        [Fact]
        public void SeatConversions_CountSeatsFromZero_AndAnOutOfQueueBigBlindWins()
        {
            var player = new PlayerInHand { SeatNmb = 3, Nickname = "C", InitialStacksize = 50, PostedSmallBlindFirst = true, PostedBigBlindOutOfQueue = true };

            var seat = InitialSeatStateLive.FromPlayerInHand(player, 1, 2);
            var back = seat.ToPlayerInHand();

            // The live seat is numbered one lower, 2. Its opening bet is the big blind of 2 rather
            // than the small blind of 1, and the small blind flag stays set.
            Assert.Equal((2, 2.0, true), (seat.SeatNmb, seat.InitialBetAmount.Value, seat.PostedSmallBlind));
            Assert.Equal((3, "C", 50.0, true, true), (back.SeatNmb, back.Nickname, back.InitialStacksize, back.PostedSmallBlindFirst, back.PostedBigBlindOutOfQueue));
        }

        /// <summary>
        /// Splits the text on Environment.NewLine and looks for each expected line only after the
        /// previous match, so order counts and extra lines in between are ignored. An expected line
        /// listed twice needs two occurrences, and a failure message carries the whole text.
        /// </summary>
        private static void AssertLinesInOrder(string text, params string[] lines)
        {
            var textLines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToList();
            int from = 0;
            foreach (var line in lines)
            {
                int index = textLines.IndexOf(line, from);
                Assert.True(index >= 0, "Missing in order: " + line + Environment.NewLine + text);
                from = index + 1;
            }
        }
    }
}
