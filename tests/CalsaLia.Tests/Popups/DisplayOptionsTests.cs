/*
 * Checks the conditions that decide whether a popup shows for a villain. Some are fixed at hand
 * start, such as a straddle, a hands count and preflop order relative to the hero; others change
 * as the player acts, such as filters hit, street and folding. A four-seat hand is built and
 * processed with RegHelper_EveryoneFish, then passed to DisplayOptionsHelper with the villain, the
 * hero, the options and a hands count. PlayerDynamicDisplayData.Create derives what a player did
 * preflop from the processed street actions.
 */
using System.Linq;
using Xunit;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Popups
{
    public class DisplayOptionsTests
    {
        // Four seats; Hero or Villain may post the straddle.
        private static Hand NewHand(string straddler)
        {
            var hand = new Hand { SBAmount = 1, BBAmount = 2 };
            // Blinds are 1 and 2, and the straddler, if any, takes the Straddle position instead
            // of CO or BTN.
            hand.Players.Add(new PlayerInHand { Nickname = "Sb", SeatNmb = 1, InitialStacksize = 200, Position = Positions.SB, PostedSmallBlindFirst = true });
            hand.Players.Add(new PlayerInHand { Nickname = "Bb", SeatNmb = 2, InitialStacksize = 200, Position = Positions.BB, PostedBigBlindFirst = true });
            hand.Players.Add(new PlayerInHand { Nickname = "Villain", SeatNmb = 3, InitialStacksize = 200, Position = straddler == "Villain" ? Positions.Straddle : Positions.CO, PostedStraddle = straddler == "Villain" });
            hand.Players.Add(new PlayerInHand { Nickname = "Hero", SeatNmb = 4, IsHero = true, IsDealer = true, InitialStacksize = 100, Position = straddler == "Hero" ? Positions.Straddle : Positions.BTN, PostedStraddle = straddler == "Hero" });
            // Process runs once all seats are in place, and runs again in a later test after
            // street actions are added.
            hand.Process(new RegHelper_EveryoneFish());
            return hand;
        }

        [Theory]
        [InlineData(nameof(DisplayOptions.HeroPostedStraddle), "Hero", true)]
        [InlineData(nameof(DisplayOptions.HeroPostedStraddle), "Villain", false)]
        [InlineData(nameof(DisplayOptions.HeroPostedStraddle), null, false)]
        [InlineData(nameof(DisplayOptions.HeroNotPostedStraddle), "Hero", false)]
        [InlineData(nameof(DisplayOptions.HeroNotPostedStraddle), "Villain", true)]
        [InlineData(nameof(DisplayOptions.HeroNotPostedStraddle), null, true)]
        [InlineData(nameof(DisplayOptions.PlayerPostedStraddle), "Villain", true)]
        [InlineData(nameof(DisplayOptions.PlayerNotPostedStraddle), "Villain", false)]
        [InlineData(nameof(DisplayOptions.HandHasStraddle), null, false)]
        [InlineData(nameof(DisplayOptions.HandHasNotStraddle), "Hero", false)]
        public void StraddleConditions_OfVillainsPanel(string condition, string straddler, bool expected)
        {
            var hand = NewHand(straddler);
            var options = new DisplayOptions();
            // Reflection turns on exactly the one boolean field named by the case, so each case
            // tests a single straddle condition against otherwise default options.
            typeof(DisplayOptions).GetField(condition).SetValue(options, true);

            Assert.Equal(expected, DisplayOptionsHelper.HitsInitialOptions(hand, hand.FindPlayer("Villain"), hand.HeroPlayer, options, 10, true, null, 0));
        }

        [Fact]
        public void ConditionsOnTheHandStartAndOnWhatThePlayerDid()
        {
            var hand = NewHand(null);
            var villain = hand.FindPlayer("Villain");
            var options = new DisplayOptions { HandsRange = new ZenreVex.Common.Range(20, 100), IsInPositionToHeroPreflop = true };
            // A count of 10 is outside HandsRange 20..100. At 30 the count fits, but the villain
            // in the cutoff acts before the hero on the button, so he is not in position to the
            // hero.
            Assert.False(DisplayOptionsHelper.HitsOnHandStart(hand, villain, hand.HeroPlayer, options, 10, true, null, 0));
            Assert.False(DisplayOptionsHelper.HitsOnHandStart(hand, villain, hand.HeroPlayer, options, 30, true, null, 0));
            // The button acts after the cutoff preflop.
            options.IsInPositionToHeroPreflop = false;
            options.IsOutOfPositionToHeroPreflop = true;
            Assert.True(DisplayOptionsHelper.HitsOnHandStart(hand, villain, hand.HeroPlayer, options, 30, true, null, 0));

            // A filter to hit waits for the player's actions: any one of them, or all.
            var waiting = new DisplayOptions { FiltersToHit = { 5, 6 }, IsIncludingFiltersOR = true };
            // At hand start no filter has been hit yet, so the popup waits.
            Assert.False(DisplayOptionsHelper.HitsOnHandStart(hand, villain, hand.HeroPlayer, waiting, 30, true, null, 0));
            var data = new PlayerDynamicDisplayData { HitedDisplayFiltersIds = { 6 }, CurrentStreet = Streets.Flop, PlayersLeftCount = 2 };
            // With OR, hitting filter 6 alone is enough; with AND, both 5 and 6 must be hit.
            Assert.True(DisplayOptionsHelper.HitsDynamicOptions(waiting, data));
            waiting.IsIncludingFiltersOR = false;
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(waiting, data));
            // Turning ShowOnFlop off hides the popup while the current street is the flop, and
            // HideWhenPlayerFolded hides it once the player has folded.
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(new DisplayOptions { ShowOnFlop = false }, data));
            data.IsFolded = true;
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(new DisplayOptions { HideWhenPlayerFolded = true }, data));
        }

        [Fact]
        public void WhatThePlayerDidPreflop_OpenRaiseAnd3bet()
        {
            var hand = NewHand(null);
            var preflop = new StreetData { Street = Streets.Preflop };
            // Villain opens to 6, Hero reraises to 18, both blinds fold and Villain calls the
            // extra 12. So Villain open-raised and called a 3-bet, while Hero made the 3-bet.
            preflop.Actions.AddRange(new[]
            {
                new ActionInHand { Nickname = "Villain", Type = ActionTypes.Raise, Amount = 6 },
                new ActionInHand { Nickname = "Hero", Type = ActionTypes.Raise, Amount = 18 },
                new ActionInHand { Nickname = "Sb", Type = ActionTypes.Fold },
                new ActionInHand { Nickname = "Bb", Type = ActionTypes.Fold },
                new ActionInHand { Nickname = "Villain", Type = ActionTypes.Call, Amount = 12 }
            });
            hand.StreetDatas.Add(preflop);
            // A flop action makes the flop the current street with two players left, so the
            // villain is heads-up there.
            hand.StreetDatas.Add(new StreetData { Street = Streets.Flop, Actions = { new ActionInHand { Nickname = "Villain", Type = ActionTypes.Check } } });
            hand.Process(new RegHelper_EveryoneFish());

            // No filters and a default GameTypeOption are passed, so only the action-derived
            // fields are checked.
            var villain = PlayerDynamicDisplayData.Create(hand, hand.FindPlayer("Villain"), Enumerable.Empty<Filter>(), new GameTypeOption());
            var hero = PlayerDynamicDisplayData.Create(hand, hand.HeroPlayer, Enumerable.Empty<Filter>(), new GameTypeOption());

            Assert.Equal((true, false, true), (villain.OpenRaisedPreflop, villain.Did3betPreflop, villain.Called3betPreflop));
            Assert.Equal((false, true), (hero.OpenRaisedPreflop, hero.Did3betPreflop));
            Assert.Equal((true, Streets.Flop, 2), (villain.IsHeadsUpOnFlop, villain.CurrentStreet, villain.PlayersLeftCount));
            Assert.Equal(100, villain.EffStackOnFirstActionInBB);
        }
    }
}
