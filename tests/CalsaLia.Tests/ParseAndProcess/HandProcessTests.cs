/*
 * Tests Hand.Process on small hands built in code. It fills each action's amount to call, pots,
 * effective stacks, previous actions, and possible bet and raise ranges, which BetSizingHelper
 * then matches against bet sizing presets. Hands use blinds of 0.5/1. Act appends actions in call
 * order and adds a street's data on first use, so streets appear in the order they are first acted
 * on.
 */
using System.Linq;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Xunit;

namespace CalsaLia.Tests.ParseAndProcess
{
    public class HandProcessTests
    {
        /// <summary>
        /// A stack range open on the right, so presets using it do not filter by stack.
        /// </summary>
        private static readonly Range Any = new Range(0, double.PositiveInfinity);

        private static Hand NewHand(params PlayerInHand[] players)
        {
            return new Hand { SBAmount = 0.5, BBAmount = 1, Players = players.ToList() };
        }

        private static PlayerInHand Player(string nickname, double stack, bool sb = false, bool bb = false, bool straddle = false)
        {
            return new PlayerInHand { Nickname = nickname, InitialStacksize = stack, PostedSmallBlindFirst = sb, PostedBigBlindFirst = bb, PostedStraddle = straddle };
        }

        private static ActionInHand Act(Hand hand, Streets street, string nickname, ActionTypes type, double amount = 0)
        {
            // A street's data is created the first time it is used; later actions on it keep their
            // call order.
            var streetData = hand.StreetDatas.FirstOrDefault(x => x.Street == street);
            if (streetData == null)
                hand.StreetDatas.Add(streetData = new StreetData { Street = street });
            var action = new ActionInHand { Nickname = nickname, Type = type, Amount = amount };
            streetData.Actions.Add(action);
            return action;
        }

        [Fact]
        public void Process_StraddledPot_AndBetSizingCasesAndOpportunities()
        {
            var hand = NewHand(Player("sb", 100, sb: true), Player("bb", 100, bb: true), Player("str", 100, straddle: true), Player("btn", 100));
            var btnRaise = Act(hand, Streets.Preflop, "btn", ActionTypes.Raise, 6);
            var sbFold = Act(hand, Streets.Preflop, "sb", ActionTypes.Fold);
            Act(hand, Streets.Preflop, "bb", ActionTypes.Fold);
            var strCall = Act(hand, Streets.Preflop, "str", ActionTypes.Call, 4);
            var strCheck = Act(hand, Streets.Flop, "str", ActionTypes.Check);
            var btnBet = Act(hand, Streets.Flop, "btn", ActionTypes.Bet, 6.75);
            var strFlopCall = Act(hand, Streets.Flop, "str", ActionTypes.Call, 6.75);

            hand.Process(new RegHelper_EveryoneFish());

            Assert.True(hand.HasStraddle);
            // btn faces the straddle of 2, and the pot holds 0.5+1+2 = 3.5. A raise must reach at
            // least 2×2 = 4 and at most the stack of 100.
            Assert.Equal((2.0, 3.5, 4.0, 100.0), (btnRaise.AmountToCall, btnRaise.EffPotBeforeAction, btnRaise.PossibleRaiseAmountRange.Left, btnRaise.PossibleRaiseAmountRange.Right));
            Assert.Null(btnRaise.PreviousNonFoldAction);
            Assert.False(btnRaise.PossibleBetAmountRange.Contains(6));
            // sb has put in 0.5 and faces 6, so it needs 5.5 to call. The minimum raise is 6 plus
            // the last raise of 4 (6 − 2), which gives 10.
            Assert.Equal((5.5, 10.0), (sbFold.AmountToCall, sbFold.PossibleRaiseAmountRange.Left));
            Assert.Same(btnRaise, strCall.PreviousNonFoldAction);
            // Everyone still in put in 6, so 94 is left; M divides it by 1.5, the blinds, since
            // there is no ante.
            Assert.Equal((Streets.Flop, 94.0, 94 / 1.5), (strCheck.Street, strCheck.EffStacksize, strCheck.EffStacksizeInM));
            // Bets range from the big blind of 1 to the 94 left.
            Assert.Equal((1.0, 94.0), (strCheck.PossibleBetAmountRange.Left, strCheck.PossibleBetAmountRange.Right));
            Assert.False(strCheck.IsRaisePossible);
            // The flop pot is 6+6+0.5+1 = 13.5, so a bet of 6.75 is 0.5 of it; the action before
            // was a check, giving 0 against the previous action.
            Assert.Equal((0.5, 0.0), (btnBet.AmountToPot, btnBet.AmountToPrevAction));
            // str calls the whole 6.75, and a raise would need at least twice that.
            Assert.Equal((6.75, 13.5), (strFlopCall.AmountToCall, strFlopCall.PossibleRaiseAmountRange.Left));

            var raise5To7BB = new BetSizingOption { ActionType = ActionTypes.Raise, HandStage = HandStage.Preflop, StacksizeToXRange = Any }.SetInBB().WithAmountRange(5, 7);
            var callHalfPot = new BetSizingOption { ActionType = ActionTypes.Call, HandStage = HandStage.Postflop, ToPot = true, StacksizeToXRange = Any }.WithAmountRange(0.4, 0.6);
            var raise9To12BB = new BetSizingOption { ActionType = ActionTypes.Raise, HandStage = HandStage.Preflop, StacksizeToXRange = Any }.SetInBB().WithAmountRange(9, 12);
            var betThirdToHalfPot = new BetSizingOption { ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop, ToPot = true, StacksizeToXRange = Any }.WithAmountRange(0.3, 0.5);

            // 6 big blinds of 1 lies in 5–7; str's preflop call does not match a raise preset.
            Assert.True(BetSizingHelper.ActionHitCase(btnRaise, raise5To7BB, null));
            Assert.False(BetSizingHelper.ActionHitCase(strCall, raise5To7BB, null));
            // The call of 6.75 is half the 13.5 pot before the bet, inside 0.4–0.6.
            Assert.True(BetSizingHelper.ActionHitCase(strFlopCall, callHalfPot, null));
            Assert.True(BetSizingHelper.ActionHitCase(btnBet, betThirdToHalfPot, null));
            // sb could raise from 10, so a 9–12 raise was an option; 5–7 lies below that minimum.
            Assert.True(BetSizingHelper.ActionHitOpp(sbFold, raise9To12BB, null, hand));
            Assert.False(BetSizingHelper.ActionHitOpp(sbFold, raise5To7BB, null, hand));
            // str could bet 0.3–0.5 of 13.5, about 4 to 6.75, which lies within 1–94, but had no
            // bet to raise.
            Assert.True(BetSizingHelper.ActionHitOpp(strCheck, betThirdToHalfPot, null, hand));
            Assert.False(BetSizingHelper.ActionHitOpp(strCheck, raise5To7BB, null, hand));
            // Presets without a stack range compare by their other fields.
            Assert.True(new BetSizingOption { ActionType = ActionTypes.Raise }.WithAmountRange(5, 7).Equals(new BetSizingOption { ActionType = ActionTypes.Raise }.WithAmountRange(5, 7)));
            // Only one of the two presets carries a hand stage, a stack range and big-blind
            // sizing, so they differ.
            Assert.False(new BetSizingOption { ActionType = ActionTypes.Raise }.Equals(raise5To7BB));
        }

        [Fact]
        public void Process_AllinAndCall()
        {
            var hand = NewHand(Player("sb", 20, sb: true), Player("bb", 100, bb: true));
            var shove = Act(hand, Streets.Preflop, "sb", ActionTypes.Raise, 20);
            var call = Act(hand, Streets.Preflop, "bb", ActionTypes.Call, 19);

            hand.Process(new RegHelper_EveryoneFish());

            // sb has 19.5 behind after posting 0.5, which the raise to 20 puts all in; the raise
            // range runs from the minimum of 2 to the full 20.
            Assert.Equal((19.5, true, 2.0, 20.0), (shove.EffStacksize, shove.IsAlmostAllin, shove.PossibleRaiseAmountRange.Left, shove.PossibleRaiseAmountRange.Right));
            // bb needs 20 − 1 = 19, which is also all sb has left, so the call covers the
            // effective stack and leaves no raise.
            Assert.Equal((19.0, 19.0, true, false), (call.AmountToCall, call.EffStacksize, call.IsAlmostAllin, call.IsRaisePossible));

            var allinRaise = new BetSizingOption { ActionType = ActionTypes.Raise, HandStage = HandStage.Preflop, IsAllin = true, StacksizeToXRange = Any }.SetInBB().WithAmountRange(15, 25);
            var callAllin = new BetSizingOption { ActionType = ActionTypes.Call, HandStage = HandStage.Preflop, IsAllin = true, StacksizeToXRange = Any }.SetInBB().WithAmountRange(15, 25);
            var notAllinRaise = new BetSizingOption { ActionType = ActionTypes.Raise, HandStage = HandStage.Preflop, NotAllin = true, StacksizeToXRange = Any }.SetInBB().WithAmountRange(15, 25);

            // 20 big blinds lies in 15–25 and the raise is all-in; the NotAllin preset rejects it.
            Assert.True(BetSizingHelper.ActionHitCase(shove, allinRaise, null));
            Assert.True(BetSizingHelper.ActionHitCase(call, callAllin, null));
            Assert.False(BetSizingHelper.ActionHitCase(shove, notAllinRaise, null));
        }

        [Fact]
        public void Process_FoldToTheBigBlind_WithAntes()
        {
            var hand = NewHand(Player("btn", 50), Player("sb", 50, sb: true), Player("bb", 50, bb: true));
            hand.Ante = 0.1;
            var btnFold = Act(hand, Streets.Preflop, "btn", ActionTypes.Fold);
            var sbFold = Act(hand, Streets.Preflop, "sb", ActionTypes.Fold);

            hand.Process(new RegHelper_EveryoneFish());

            // Three antes of 0.1 plus the blinds make a pot and an M of 1.8. btn faces 1 and can
            // raise from 2 up to 49.9, its stack after the ante.
            Assert.Equal((1.0, 1.8, 1.8, 2.0, 49.9), (btnFold.AmountToCall, btnFold.EffPotBeforeAction, hand.M, btnFold.PossibleRaiseAmountRange.Left, btnFold.PossibleRaiseAmountRange.Right));
            Assert.Equal((0.5, true), (sbFold.AmountToCall, sbFold.IsRaisePossible));
            // btn folded before sb, so no earlier non-fold action exists.
            Assert.Null(sbFold.PreviousNonFoldAction);

            // With nothing before it, a size relative to the previous action cannot be measured.
            var raiseToPrev = new BetSizingOption { ActionType = ActionTypes.Raise, HandStage = HandStage.Preflop, StacksizeToXRange = Any }.SetToPrevAction().WithAmountRange(0, 10);
            Assert.False(BetSizingHelper.ActionHitOpp(btnFold, raiseToPrev, null, hand));
        }

        [Fact]
        public void Process_LimitAndPotLimitSizes()
        {
            var limit = NewHand(Player("a", 100, sb: true), Player("b", 100, bb: true));
            limit.IsLimit = true;
            Act(limit, Streets.Preflop, "a", ActionTypes.Raise, 2);
            Act(limit, Streets.Preflop, "b", ActionTypes.Raise, 3);
            Act(limit, Streets.Preflop, "a", ActionTypes.Raise, 4);
            // After the blind and raises to 2, 3 and 4, the betting is capped, so b's call of the
            // remaining 1 allows no further raise.
            var cappedCall = Act(limit, Streets.Preflop, "b", ActionTypes.Call, 1);
            var turnBet = Act(limit, Streets.Turn, "b", ActionTypes.Bet, 2);
            limit.Process(new RegHelper_EveryoneFish());

            Assert.False(cappedCall.IsRaisePossible);
            // A limit turn bet is fixed at 2, twice the big blind.
            Assert.Equal((2.0, 2.0), (turnBet.PossibleBetAmountRange.Left, turnBet.PossibleBetAmountRange.Right));

            var potLimit = NewHand(Player("a", 100, sb: true), Player("b", 100, bb: true));
            potLimit.IsPotLimit = true;
            var open = Act(potLimit, Streets.Preflop, "a", ActionTypes.Raise, 3);
            potLimit.Process(new RegHelper_EveryoneFish());

            // sb can raise from 2 up to 3. Calling 0.5 makes the pot 2, and a pot-sized raise adds
            // 2 to the 1 already in, reaching 3.
            Assert.Equal((2.0, 3.0), (open.PossibleRaiseAmountRange.Left, open.PossibleRaiseAmountRange.Right));
        }
    }
}
