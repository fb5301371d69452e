/*
 * Checks the replayer from two sides. ReplayerHandListItemHelper.Convert turns processed hands
 * into list rows seen from a named hero. A ReplayerViewModel built on one hand steps that hand
 * forward and back, and each step changes seat stacks, bets, fold marks, pot and board and fires
 * per-seat animation events. Hands come from the HandViewsHands builders: Act adds an action to a
 * street, and Processed gives the hand that the list and the view read.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Poker;
using ZenreVex.Replayer;
using ZenreVex.Replayer.Helpers;

namespace CalsaLia.Tests.HandViews
{
    public class ReplayerTests
    {
        [Fact]
        public void ListRowsTellTheHerosVoluntaryPlayAndWinningsAndTheShowdown()
        {
            // The hero opens and both blinds fold. In the next hand he is the big blind who folds.
            // The third hand has no hero at all, so its row shows no VPIP and nothing won.
            var raised = HandViewsHands.RaiseAndTwoFolds("hero", "sb", "bb");
            var folded = HandViewsHands.RaiseAndTwoFolds("btn", "sb", "hero");
            // Both blinds hold cards and play to the end by a call and a check, which is why this
            // row alone has HasShowdown.
            var without = HandViewsHands.NewHand(
                    HandViewsHands.Player("sb", 1, Positions.SB, 100, sb: true, cards: "AhAd"),
                    HandViewsHands.Player("bb", 2, Positions.BB, 100, bb: true, cards: "KcKd"))
                .Act(Streets.Preflop, "sb", ActionTypes.Call, 0.5)
                .Act(Streets.Preflop, "bb", ActionTypes.Check)
                .Processed();

            // The hero is found by the nickname passed here. Rows keep the input order, and each
            // row points at its own hand.
            var rows = ReplayerHandListItemHelper.Convert(new[] { raised, folded, without }, "hero").ToList();

            // The hero folding his big blind has lost it.
            Assert.Equal(new[] { (2.5, false, true, 1.5), (2.5, false, false, -1.0), (2.0, true, false, 0.0) },
                rows.Select(x => (x.FinalPot, x.HasShowdown, x.HeroDidVpip, x.HeroAmountWon)));
            Assert.Same(folded, rows[1].Hand);
        }

        [Fact]
        public void SteppingForwardAndBackGivesTheSeatsInOrderAndTheViewItsAnimations()
        {
            var hand = HandViewsHands.NewHand(
                    HandViewsHands.Player("hero", 1, Positions.BTN, 100, hero: true),
                    HandViewsHands.Player("sb", 2, Positions.SB, 100, sb: true),
                    HandViewsHands.Player("bb", 3, Positions.BB, 100, bb: true))
                .Act(Streets.Preflop, "hero", ActionTypes.Raise, 3)
                .Act(Streets.Preflop, "sb", ActionTypes.Fold)
                .Act(Streets.Preflop, "bb", ActionTypes.Call, 2)
                .Act(Streets.Flop, "bb", ActionTypes.Check)
                .Act(Streets.Flop, "hero", ActionTypes.Bet, 4)
                .Act(Streets.Flop, "bb", ActionTypes.Fold);
            hand.Board = "AsKd7c";
            // The view model takes the hand list and the hand to open; CurrentHand is the view
            // that gets stepped.
            var replayer = new ReplayerViewModel(new[] { hand.Processed() }, hand);
            var handView = replayer.CurrentHand;
            // Seats follow the order the players were given: button hero, then small blind, then
            // big blind.
            var bb = handView.Seats[2];
            var bbEvents = new List<string>();
            bb.ExtraChipsAnimated += (chips, bet) => bbEvents.Add("extra " + bet);
            bb.ExtraChipsBackAnimated += (chips, bet) => bbEvents.Add("extra back " + bet);
            bb.ChipsToPotAnimated += pot => bbEvents.Add("to pot");
            bb.ChipsToPotBackAnimated += pot => bbEvents.Add("from pot");
            bb.ActionAnimated += action => bbEvents.Add(action.ToString());
            bb.FoldAnimated += () => bbEvents.Add("fold");
            bb.FoldBackAnimated += () => bbEvents.Add("fold back");
            var hero = handView.Seats[0];
            var heroEvents = new List<string>();
            hero.ChipsAnimated += () => heroEvents.Add("chips");
            hero.ChipsBackAnimated += () => heroEvents.Add("chips back");
            hero.ChipsToWinnerAnimated += (chips, won) => heroEvents.Add("won " + won);

            // Takes one snapshot per step: each seat as stack, bet and an f when folded, then the
            // pot and the count of board cards.
            string State() => string.Join(" | ", handView.Seats.Select(x => $"{x.Stack} {x.Bet}{(x.IsFolded ? " f" : null)}")) + $" | pot {handView.Pot} | {handView.BoardCards.Count}";
            var forward = new List<string> { State() };
            // Ten snapshots mean nine steps: raise, fold, call, collecting the bets with the flop,
            // check, bet, fold, returning the uncalled bet, and paying the pot. The first snapshot
            // already shows the posted blinds.
            while (handView.CanStepForward)
            {
                handView.StepForward();
                forward.Add(State());
            }

            // When the bets are collected the pot becomes 3 + 0.5 + 3 = 6.5, and all bets drop to
            // 0.
            Assert.Equal(new[]
            {
                "100 0 | 99.5 0.5 | 99 1 | pot 0 | 0",
                "97 3 | 99.5 0.5 | 99 1 | pot 0 | 0",
                "97 3 | 99.5 0.5 f | 99 1 | pot 0 | 0",
                "97 3 | 99.5 0.5 f | 97 3 | pot 0 | 0",
                "97 0 | 99.5 0 f | 97 0 | pot 6.5 | 3",
                "97 0 | 99.5 0 f | 97 0 | pot 6.5 | 3",
                "93 4 | 99.5 0 f | 97 0 | pot 6.5 | 3",
                "93 4 | 99.5 0 f | 97 0 f | pot 6.5 | 3",
                // The bet nobody called goes back, and the pot to the winner.
                "97 0 | 99.5 0 f | 97 0 f | pot 6.5 | 3",
                "97 6.5 | 99.5 0 f | 97 0 f | pot 0 | 3"
            }, forward);
            // The hero's raise and his bet each fire ChipsAnimated, and the win fires once with
            // the 6.5 pot. The folds and the return of his uncalled bet fire nothing on his seat.
            Assert.Equal(new[] { "chips", "chips", "won 6.5" }, heroEvents);
            // The big blind's call adds 2 to his posted 1 as extra chips before its action event.
            // His bet moves to the pot when the flop comes, and FoldAnimated fires before the Fold
            // action.
            Assert.Equal(new[] { "extra 2", "Call", "to pot", "Check", "fold", "Fold" }, bbEvents);

            heroEvents.Clear();
            bbEvents.Clear();
            var back = new List<string>();
            while (handView.CanStepBack)
            {
                handView.StepBack();
                back.Add(State());
            }

            // Stepping back retraces every snapshot except the last, in reverse, and ends on the
            // posted blinds.
            Assert.Equal(forward.AsEnumerable().Reverse().Skip(1), back);
            // Going back fires only the reverse chip and fold events, never actions or the win,
            // and it leaves the hero seat active.
            Assert.Equal(new[] { "chips back", "chips back" }, heroEvents);
            Assert.Equal(new[] { "fold back", "from pot", "extra back 2" }, bbEvents);
            Assert.True(hero.IsActive);
        }
    }
}
