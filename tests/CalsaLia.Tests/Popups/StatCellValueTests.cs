/*
 * Checks how stat counts become the text of HUD and popup cells, and how expression stats and
 * colour ranges are evaluated. The first test sets the leading-zero flags of the HUD and popup
 * views to opposite values so one value can be seen formatted both ways, then restores them. It
 * ends by checking which filters count as locked or board-dependent. The second test registers a
 * filter repository whose names the formulas refer to in brackets, and the third looks up colours
 * over overlapping ranges.
 */
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Popups
{
    // What a stat cell shows (FilterCellContentViewLogical.Update, ExpressionStatCellContentViewLogical.Update).
    [Collection("DataDirectory")]
    public class StatCellValueTests
    {
        [Fact]
        public void FilterCell_ValueOrDashes_AndTheValueAgainstTheHero()
        {
            var hud = new StatisticsViewContext { IsHud = true };
            var popup = new StatisticsViewContext();
            // Both flags live on shared config singletons, so they are saved here and restored in
            // the finally block.
            var zeroInHud = ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats;
            var zeroInPopups = ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats;
            ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats = true;
            ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats = false;
            try
            {
                // 3 of 8 is 37.5 percent as a raw value, and the string rounds it to "38".
                Assert.Equal(37.5, new StatData { Cases = 3, Opportunities = 8 }.StatValue.Value);
                Assert.Equal("38", StatValueHelper.GetStatValue(3, 8).ValueString);
                // 1 of 20 is 5 percent, a single digit. The HUD context, whose flag is on, pads it
                // to "05", while the popup context keeps "5".
                Assert.Equal("05", StatValueHelper.AddPrecedingZeroIfNeeded(StatValueHelper.GetStatValue(1, 20).ValueString, hud));
                Assert.Equal("5", StatValueHelper.AddPrecedingZeroIfNeeded(StatValueHelper.GetStatValue(1, 20).ValueString, popup));
                // A full 4 of 4 shows as "99", not "100".
                Assert.Equal("99", StatValueHelper.GetStatValue(4, 4).ValueString);
                // With no opportunities the value is the "--" placeholder rather than a division
                // by zero.
                Assert.Equal("--", StatValueHelper.GetStatValue(0, 0).ValueString);
                // The value against the hero uses only VsHeroCases and VsHeroOpps: 1 of 4 gives
                // 25, whatever the overall 3 of 8.
                Assert.Equal("25", new StatData { Cases = 3, Opportunities = 8, VsHeroCases = 1, VsHeroOpps = 4 }.VsHeroStatValue.ValueString);
            }
            finally
            {
                ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats = zeroInHud;
                ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats = zeroInPopups;
            }

            // A pack's filter is locked; without a licence the stats taken after the flop are
            // restricted and show "--".
            Assert.True(new Filter { PackId = "7" }.IsLocked);
            Assert.True(hud.IsRestrictionsApplied);
            var cbet = new Filter { FlopActions = { new ActionInFilter(ActionTypes.Bet, true) } };
            // A flop bet makes the filter depend on both the board and the hole cards, while a
            // preflop-only raise does not depend on the board.
            Assert.True(cbet.DependsOnBoard() && cbet.DependsOnHoleCardsPs());
            Assert.False(new Filter { PreflopActions = { new ActionInFilter(ActionTypes.Raise, true) } }.DependsOnBoard());
        }

        [Fact]
        public void ExpressionCell_ComputesItsFormulaOverTheNamedStats()
        {
            var folds = new Filter { Id = 9301, Name = "Fold preflop" };
            var cbet = new Filter { Id = 9302, Name = "Cbet", FlopActions = { new ActionInFilter(ActionTypes.Bet, true) } };
            var filters = new Repository<Filter>();
            filters.ListObjects.AddRange(new[] { folds, cbet });
            Workflow.RegisterInstance(filters);
            var data = new GameTypeStatData();
            // Fold preflop is 1 of 4 (25) and Cbet is 0 of 3 (0); the formulas look the filters up
            // by these names.
            data.FiltersData[9301] = new StatData { Cases = 1, Opportunities = 4 };
            data.FiltersData[9302] = new StatData { Cases = 0, Opportunities = 3 };

            // 100 - 25 = 75.
            Assert.Equal(75d, ExpressionHelper.TryEvaluate("100 - [Fold preflop]", data));
            // 25 / 0 gives positive infinity, not null, so dividing by a zero stat is not treated
            // as a failure.
            Assert.Equal(double.PositiveInfinity, ExpressionHelper.TryEvaluate("[Fold preflop] / [Cbet]", data));
            // A stat without a value, or a formula that does not parse, shows "--".
            Assert.Null(ExpressionHelper.TryEvaluate("[Fold preflop] + [3bet]", data));
            Assert.Null(ExpressionHelper.TryEvaluate("[Fold preflop] +", data));
            // A formula is board-dependent when a stat it names is, as Cbet is; a constant minus a
            // preflop stat is not.
            Assert.True(new ExpressionStat { Expression = "[Cbet] - [Fold preflop]" }.DependsOnBoard());
            Assert.False(new ExpressionStat { Expression = "100 - [Fold preflop]" }.DependsOnBoard());
        }

        [Fact]
        public void ColourRanges_TheFirstRangeHoldingTheValue()
        {
            var ranges = new System.Collections.Generic.List<ColorRange>
            {
                new ColorRange { Range = new Range(0, 20), Color = "Red" },
                new ColorRange { Range = new Range(15, 100), Color = "Green" }
            };
            // 17 lies in both ranges, and the first one listed, Red, wins.
            Assert.Equal("Red", ColorRangesHelper.GetColor(ranges, 17));
            Assert.Equal("Green", ColorRangesHelper.GetColor(ranges, 50));
            // A value outside every range, or a null value, gives no colour.
            Assert.Null(ColorRangesHelper.GetColor(ranges, 150));
            Assert.Null(ColorRangesHelper.GetColor(ranges, null));
        }
    }
}
