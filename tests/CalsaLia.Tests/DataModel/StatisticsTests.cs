/*
 * Checks how HandFilterChecker judges players in hands converted from LiveHands against preflop
 * and flop filters, and how StatData adds up what the checks return. Each check gives a
 * HitCaseOpp: Opp means the player faced the filtered situation and Case means they answered as
 * the filter asks. The last test checks how AddData pools the means and dispersions of action
 * profit.
 */
using CalsaLia.Tests.Live;
using CalsaLiaLive;
using CalsaLiaLive.LiveActions;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.DataModel
{
    public class StatisticsTests
    {
        // The villain's first raise of the hand, then the player's answer.
        private static Filter VsFirstRaise(ActionTypes answer, double minRaiseInBB = 0)
        {
            // false marks the raise as another player's action, and true marks the answer as the
            // checked player's own.
            var raise = new ActionInFilter(ActionTypes.Raise, false).SetPar(ActionParameters.IsFirstNonFoldActionOnStreet);
            if (minRaiseInBB > 0)
                raise.SetPar(ActionParameters.AmountInBBLeft, minRaiseInBB);
            return new Filter { PreflopActions = { raise, new ActionInFilter(answer, true) } };
        }

        [Fact]
        public void HandsCheckedAgainstAFilter_CountTheCasesAndOpportunitiesItDescribes()
        {
            // Villain1 folds, Hero raises to 3 BB, Villain2 calls and loses all 20 at the showdown.
            var hand = new LiveActionsToHandConverter().Convert(LiveHands.ThreeSeatHand(1));
            var checker = new HandFilterChecker(hand, new GameTypeOption { Id = 1 });
            var villain1 = hand.FindPlayer("Villain1");
            var villain2 = hand.FindPlayer("Villain2");

            var calls = new StatData();
            calls.Update(checker.Check(villain2, VsFirstRaise(ActionTypes.Call)));
            // Villain1 folded before the raise, so it never faced it and adds neither a case nor
            // an opportunity.
            calls.Update(checker.Check(villain1, VsFirstRaise(ActionTypes.Call)));
            // Villain2 called instead of raising, so the 3-bet filter counts an opportunity
            // without a case.
            var threeBets = new StatData().Update(checker.Check(villain2, VsFirstRaise(ActionTypes.Raise)));
            // The 3 BB raise does not meet the 5 BB condition, so the raise does not match and
            // there is not even an opportunity.
            var bigRaise = checker.Check(villain2, VsFirstRaise(ActionTypes.Call, minRaiseInBB: 5)).HitCaseOpp;

            Assert.Equal((1, 1, 1, 0, -20f, -10f), (calls.Cases, calls.Opportunities, calls.WentToSdCases, calls.WonHandCases, calls.AmountWon, calls.ActionProfit));
            Assert.Equal((0, 1), (threeBets.Cases, threeBets.Opportunities));
            Assert.False(bigRaise.Hit || bigRaise.Opp);
        }

        [Fact]
        public void TheCase_IsTheAnswerAtTheDecision_AndPositionIsTheTables()
        {
            // Villain1 raises first, Hero 3-bets, Villain2 folds, Villain1 4-bets and Hero folds.
            var live = LiveHands.ThreeSeatHand(2);
            live.Actions.Clear();
            live.Actions.AddRange(new ILiveAction[] { LiveHands.Act(1, ActionType.Raise, 6), LiveHands.Act(2, ActionType.Raise, 18), LiveHands.Act(3, ActionType.Fold), LiveHands.Act(1, ActionType.Raise, 50), LiveHands.Act(2, ActionType.Fold) });
            var fourBet = new LiveActionsToHandConverter().Convert(live);
            var checker = new HandFilterChecker(fourBet, new GameTypeOption { Id = 1 });
            // Only Hero's first answer to the first raise decides the case. The 3-bet therefore
            // counts, and the later fold to the 4-bet does not.
            var threeBet = checker.Check(fourBet.FindPlayer("Hero"), VsFirstRaise(ActionTypes.Raise)).HitCaseOpp;
            var fold = checker.Check(fourBet.FindPlayer("Hero"), VsFirstRaise(ActionTypes.Fold)).HitCaseOpp;

            // On the flop of the three-handed hand the big blind has position on the small blind.
            var hand = new LiveActionsToHandConverter().Convert(LiveHands.ThreeSeatHand(1));
            var outOfPosition = new Filter { FlopActions = { new ActionInFilter(ActionTypes.Bet, true).SetPar(ActionParameters.IsOutOfPositionToEveryone) } };
            var bet = new HandFilterChecker(hand, new GameTypeOption { Id = 1 }).Check(hand.FindPlayer("Hero"), outOfPosition).HitCaseOpp;

            Assert.Equal((true, true, true, false), (threeBet.Opp, threeBet.Case, fold.Opp, fold.Case));
            Assert.True(bet.Case);
        }

        [Fact]
        public void MergedStatistics_PoolTheMean_EvenAfterAMergeWithoutCases()
        {
            var merged = new StatData().AddData(new StatData { Opportunities = 2 });
            merged.AddData(new StatData { Cases = 3, Opportunities = 4, ActionProfitAverage = 2 });
            // Means are weighted by cases: (3·2 + 1·6) / 4 = 3.
            merged.AddData(new StatData { Cases = 1, Opportunities = 1, ActionProfitAverage = 6 });

            Assert.Equal((4, 7, 3f), (merged.Cases, merged.Opportunities, merged.ActionProfitAverage));
            // With no dispersion inside each part, the spread between parts gives (3·(2−3)² +
            // 1·(6−3)²) / 4 = 3, whose root is √3.
            Assert.Equal(System.Math.Sqrt(3), merged.ActionProfitDispersion, 5);
        }
    }
}
