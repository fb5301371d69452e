/*
 * Applies a set of optional adjustments to a Filter in one pass. Positions first rewrite preflop
 * actions and hand options. An optional callback then edits the filter. Naming changes are then
 * layered onto filter.Name in a fixed order, and a set Name replaces the built name at the end.
 */
using System;
using System.Linq;

using Common;

using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Packages
{
    public class StatChanges
    {
        public Poker.Positions? PlayerPositions;
        public Poker.Positions? VillainPositions;

        public Range PlayerStackRange;
        public Range VillainStackRange;

        public Range PlayerEffectiveStackRange;
        public Range VillainEffectiveStackRange;

        public Action<Filter> ActionOnFilter;

        public double? BetSizingLeft;
        public double? BetSizingRight;

        public string Parameter;

        public string Name;

        public void ApplyToFilter(Filter filter)
        {
            if (PlayerPositions != null)
            {
                // The player's seat is stored as a hand option, and player preflop actions are
                // widened to all positions, so only the hand option limits the seat.
                filter.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double) PlayerPositions.Value);
                filter.GetAllPlayerActions(Poker.Streets.Preflop)
                      .ForEach(x => x.Positions = Poker.PositionExtensions.AllPositions);
            }

            if (VillainPositions != null)
            {
                filter.GetAllActions(Poker.Streets.Preflop).Where(x => x.IsVillainsAction).ForEach(a => a.Positions = VillainPositions.Value);
                filter.GetFirstActions(x => x.IsVillainsAction, Poker.Streets.Preflop).ForEach(a => a.Positions = VillainPositions.Value);
            }

            // Exactly one naming helper runs, chosen by which positions are set; with neither set
            // the name is left unchanged here.
            if (PlayerPositions != null && VillainPositions == null)
            {
                filter.Name = PackageNameHelper.SetPositions(PlayerPositions.Value, filter.Name);
            } else if (PlayerPositions != null && VillainPositions != null)
            {
                filter.Name = PackageNameHelper.SetPositionsVsPositions(PlayerPositions.Value, VillainPositions.Value, filter.Name);
            } else if (PlayerPositions == null && VillainPositions != null)
            {
                filter.Name = PackageNameHelper.SetVsPositions(VillainPositions.Value, filter.Name);
            }

            // The callback runs after position edits and naming, so it sees both, and the later
            // naming steps build on whatever name it leaves.
            ActionOnFilter?.Invoke(filter);

            if (BetSizingLeft != null || BetSizingRight != null)
            {
                // A missing bound is left open: e.g. only BetSizingRight = 3 gives a range from 0
                // to 3 BB.
                filter.Name = PackageNameHelper.SetBetSizingInBB(BetSizingLeft ?? 0, BetSizingRight ?? double.PositiveInfinity, filter.Name);
            }

            if (Parameter != null)
            {
                filter.Name = PackageNameHelper.AddParameter(filter.Name, Parameter);
            }

            if (Name != null)
            {
                // This replaces every name built above, while the filter edits stay applied.
                filter.Name = Name;
            }
        }
    }
}
