/*
 * Tests StatChanges turning a filter into a position variant.
 */
using Xunit;
using ZenreVex.Model;
using ZenreVex.Packages;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Model
{
    public class StatChangesTests
    {
        [Fact]
        public void AVariantReseatsThePlayerAndTheVillainsAndRenamesTheFilter()
        {
            var filter = new Filter { Name = "Call vs open" };
            filter.PreflopActions.Add(new ActionInFilter(ActionTypes.Raise, false) { Positions = Positions.UTG });
            filter.PreflopActions.Add(new ActionInFilter(ActionTypes.Call, true) { Positions = Positions.BB });
            filter.PreflopActions.Add(new ActionInFilter(ActionTypes.Call, false) { Positions = Positions.SB });
            var changes = new StatChanges { PlayerPositions = Positions.CO, VillainPositions = Positions.BTN };

            // The player's position moves into the hand options and the player's own step loses
            // its positions. Both villain steps, from UTG and from SB, are reseated on BTN, and
            // the name gains both positions in brackets.
            changes.ApplyToFilter(filter);

            Assert.Equal((double)Positions.CO, filter.HandOptions[HandOptionParameters.PlayersPosition]);
            Assert.Equal(Positions.BTN, filter.PreflopActions[0].Positions);
            Assert.Null(filter.PreflopActions[1].PositionsUpdated);
            Assert.Equal(Positions.BTN, filter.PreflopActions[2].Positions);
            Assert.Equal("Call vs open [CO vs BTN]", filter.Name);
        }
    }
}
