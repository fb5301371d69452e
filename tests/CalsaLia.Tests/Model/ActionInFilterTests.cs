/*
 * Tests ActionInFilter, a filter step describing one action with optional positions, sizing and
 * flag parameters. It covers overlap between steps, the fluent builder, and the read-only views
 * over parameter and hand option dictionaries. It also covers the steps a blinds-vs-steal cell
 * asks to import.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Model
{
    public class ActionInFilterTests
    {
        /// <summary>
        /// Calls PrepareToOverlapCheking last; the tests call it again after any later change to a
        /// step, before Overlaps is used.
        /// </summary>
        private static ActionInFilter VillainRaise(Positions positions, double left, double right)
        {
            var action = ActionInFilter.Build().Villain.Raise.Build().SetBetSizing(left, right);
            action.Positions = positions;
            return action.PrepareToOverlapCheking();
        }

        [Fact]
        public void AWiderStepOverlapsANarrowerOneButNotTheReverse()
        {
            var wide = VillainRaise(Positions.BTN | Positions.CO, 2, 4);
            var narrow = VillainRaise(Positions.BTN, 2.5, 3);
            var call = new ActionInFilter(ActionTypes.Call, false).PrepareToOverlapCheking();

            // BTN lies within BTN|CO and 2.5–3 lies within 2–4, so the wider step overlaps the
            // narrower one; the reverse fails on both counts.
            Assert.True(wide.Overlaps(narrow));
            Assert.False(narrow.Overlaps(wide));
            // Steps of different action types, here a raise and a call, do not overlap.
            Assert.False(new ActionInFilter(ActionTypes.Raise, false).PrepareToOverlapCheking().Overlaps(call));

            // With IsFish on the narrow step and not on the wide one, the test expects no overlap.
            narrow.SetPar(ActionParameters.IsFish).PrepareToOverlapCheking();
            Assert.False(wide.Overlaps(narrow));
        }

        [Fact]
        public void TheBuilderMakesTheStepItDescribes()
        {
            // Player marks the hero's action, With adds one parameter, and PlayerId sets the id
            // before Build.
            var action = ActionInFilter.Build().Player.Call.With(ActionParameters.OnlyAllin, 1).PlayerId(2).Build();

            Assert.Equal(ActionTypes.Call, action.Type);
            Assert.True(action.IsPlayersAction);
            Assert.Equal(new Dictionary<ActionParameters, double> { { ActionParameters.OnlyAllin, 1 } }, action.Pars);
            Assert.Equal(2, action.PlayerId);
            Assert.False(action.IsDefault());
            // A villain fold with no parameters is the default step, while the step above, which
            // has a parameter, is not.
            Assert.True(ActionInFilter.Build().Villain.Fold.Build().IsDefault());
        }

        [Fact]
        public void ParameterViewsReadRangesAndFlags()
        {
            // IsReg is stored as 0, which still counts as a reg/fish parameter although the flag
            // reads false; a missing IsFish reads as null.
            var step = new ActionParametersHelper(new Dictionary<ActionParameters, double>
            {
                { ActionParameters.AmountInBBLeft, 2.5 },
                { ActionParameters.IsReg, 0 }
            }).Build();

            // Only the left bound is given, so the right bound stays open.
            Assert.Equal(new Range(2.5, double.PositiveInfinity), step.AmountInBBRange);
            Assert.False(step.IsReg);
            Assert.Null(step.IsFish);
            Assert.True(step.ContainsRegFishPars);
            // A missing to-pot pair gives null, while the possible bet range with no keys defaults
            // to 0 through infinity.
            Assert.Null(step.AmountToPotRange);
            Assert.Equal(new Range(0, double.PositiveInfinity), step.PossibleBetAmountInBBRange);

            // LockConfig writes a pack's limit as MaxBbAmount; the hand options read it as the
            // hidden big blind range.
            var filter = new Filter();
            filter.HandOptions.Add(HandOptionParameters.PlayersPosition, (double)Positions.BTN);
            filter.HandOptions.Add(HandOptionParameters.BBRight, 10);
            filter.HandOptions.Add(HandOptionParameters.MaxBbAmount, 2);
            var hand = new HandOptionsParametersOverlayHelper(filter.HandOptions).Build();

            Assert.Equal(Positions.BTN, hand.PlayersPosition);
            // A right bound alone gives a range starting at 0.
            Assert.Equal(new Range(0, 10), hand.BigBlindRange);
            Assert.Equal(new Range(0, 2), hand.BBHiddenRange);
            Assert.Equal(new Range(0, double.PositiveInfinity), hand.BuyInHiddenRange);
            // Unset yes/no options read as null.
            Assert.Null(hand.HeroOnBB);
        }

        [Fact]
        public void ABlindsVsStealCellNamesTheStatsWhoseFiltersAreBuiltIn()
        {
            // A fold cell requires two stats. The second is a BTN villain raise marked as the
            // first non-fold action, followed by the player's fold from the SB. The first has its
            // second step from the BB instead. A check cell requires none.
            var cell = new BlindsVsStealCellContent { ActionType = ActionTypes.Fold };

            var filters = cell.GetRequiredStatsToImport().Select(x => RequiredStatsBuilder.Build(x).Build()).ToList();

            Assert.Equal(2, filters.Count);
            var foldSb = filters[1].PreflopActions;
            Assert.Equal(2, foldSb.Count);
            Assert.True(foldSb[0].IsVillainsAction && foldSb[0].Type == ActionTypes.Raise && foldSb[0].Positions == Positions.BTN);
            Assert.True(foldSb[0].Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet));
            Assert.True(foldSb[1].IsPlayersAction && foldSb[1].Type == ActionTypes.Fold && foldSb[1].Positions == Positions.SB);
            Assert.Equal(Positions.BB, filters[0].PreflopActions[1].Positions);
            Assert.Empty(new BlindsVsStealCellContent { ActionType = ActionTypes.Check }.GetRequiredStatsToImport());
        }
    }
}
