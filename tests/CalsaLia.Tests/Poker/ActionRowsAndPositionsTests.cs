/*
 * Pins down the helpers that turn action stamps, one letter per action, into preflop and postflop
 * row enums and readable text. It also covers position arithmetic around the blinds and the
 * straddle, and conversions between street values.
 */
using System;
using System.Linq;
using ZenreVex.Poker;
using Xunit;

namespace CalsaLia.Tests.Poker
{
    public class ActionRowsAndPositionsTests
    {
        [Theory]
        [InlineData("RRCF", PreflopActionRows.RRC)]
        [InlineData("XC", PreflopActionRows.X)]
        [InlineData(" ", PreflopActionRows.None)]
        public void ToPreflopActionRow_ReadsTheFirstThreeActions(string stamp, PreflopActionRows expected)
        {
            // RRCF keeps only its first three actions, a stamp opening with a check stops at X,
            // and a blank stamp gives None.
            Assert.Equal(expected, ActionRowsHelper.ToPreflopActionRow(stamp));
        }

        [Fact]
        public void PostflopRows_AndActionStamps()
        {
            Assert.Equal(PostflopActionRows.XRC, ActionRowsHelper.ToPostflopActionRow("XRCF"));
            // A stamp that starts with a fold has no postflop row, so the conversion throws
            // instead of returning None.
            Assert.Throws<InvalidOperationException>(() => ActionRowsHelper.ToPostflopActionRow("FXC"));
            Assert.Equal("Check Raise Call", ActionRowsHelper.ActionStampToFullActionsString("XRC"));
            Assert.Equal(new[] { ActionTypes.Bet, ActionTypes.Raise, ActionTypes.Fold }, ActionRowsHelper.ActionStampToActionTypes("BRF").ToArray());
            // StartsWith compares leading actions, so RRC does not start with RC even though it
            // contains it.
            Assert.True(PostflopActionRows.BRC.StartsWith(PostflopActionRows.BR));
            Assert.False(PreflopActionRows.RRC.StartsWith(PreflopActionRows.RC));
            Assert.DoesNotContain(PreflopActionRows.None, ActionRowsHelper.AvailablePreflopRowsExceptNone);
            // Forty-one postflop rows remain once None is left out.
            Assert.Equal(41, ActionRowsHelper.AvailablePostflopRowsExceptNone.Count);
        }

        [Theory]
        [InlineData(Positions.BB, 6, false, Positions.SB)]
        [InlineData(Positions.MP1, 6, false, Positions.BB)]
        [InlineData(Positions.MP2, 6, true, Positions.Straddle)]
        [InlineData(Positions.Straddle, 6, true, Positions.BB)]
        public void GetNextPosition_StepsFromTheBigBlindBackToTheFirstSeat(Positions pos, int tableSize, bool hasStraddle, Positions expected)
        {
            // Each step moves one seat back against the preflop acting order: BB goes to SB, and
            // the first seat to act wraps round to BB. With a straddle, MP2 is first to act and
            // steps to the Straddle, which steps to BB.
            Assert.Equal(expected, pos.GetNextPosition(tableSize, hasStraddle));
        }

        [Theory]
        [InlineData(Positions.BTN, Positions.CO, 3, false, true)]
        [InlineData(Positions.CO, Positions.BTN, 3, false, false)]
        [InlineData(Positions.BB, Positions.SB, 3, false, true)]
        [InlineData(Positions.SB, Positions.BB, 2, false, true)]
        [InlineData(Positions.Straddle, Positions.BB, 3, true, true)]
        [InlineData(Positions.BB, Positions.Straddle, 3, true, false)]
        public void IsInPosition(Positions opponent, Positions hero, int activePlayers, bool hasStraddle, bool expected)
        {
            // The first argument is tested for position on the second: heads-up the SB is in
            // position on the BB, and a straddle is in position on the BB.
            Assert.Equal(expected, opponent.IsInPosition(hero, activePlayers, hasStraddle));
        }

        [Fact]
        public void PositionSets_AndStreets()
        {
            // Consecutive positions collapse into a range, and separate ones follow after a comma.
            Assert.Equal("UTG-UTG2,CO", (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.CO).ToStringRepresentation());
            Assert.Equal("UTG-MP1,BTN", (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.BTN).GetDescription());
            // At six seats MP1 is the first seat to act and is abbreviated UTG, and shifting BB
            // forward by one reaches it.
            Assert.Equal("UTG", Positions.MP1.ToPosAbbr(6));
            Assert.Equal(Positions.MP1, Positions.BB.GetPositionShifted(1, 6, false));
            Assert.True(Positions.Straddle.IsInPositionPreflop(Positions.BTN, true));
            // Intersect needs a shared bit, so None does not intersect itself.
            Assert.False(Positions.None.Intersect(Positions.None));
            Assert.True(PositionExtensions.Blinds.Overlaps(Positions.SB | Positions.BB));

            Assert.Equal(new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River },
                new[] { "PF", "F", "T", "R" }.Select(x => x.ToStreet()).ToArray());
            Assert.Equal("T", Streets.Turn.ToShortAbbr());
            Assert.Null(Streets.River.NextStreet());
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }.Select(x => x.GetStreetIndex()).ToArray());
            Assert.Equal(Streets.River, CalsaLiaLive.Street.River.ToStreets());
            Assert.Equal(HandStage.Postflop, Streets.Flop.ToHandStage());
        }
    }
}
