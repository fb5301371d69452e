/*
 * Maps a RequiredStats value to a newly created StatBuilder chain: villain raises as the first
 * non-fold action from BTN, then the player folds, calls or raises from BB or SB.
 */
namespace ZenreVex.Model
{
    using System;

    using ZenreVex.Poker;

    public class RequiredStatsBuilder
    {
        public static StatBuilder Build(RequiredStats stat)
        {
            switch (stat)
            {
                case RequiredStats.FoldToStealBBvsBTN: return StatBuilder.Create().VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromBB;
                case RequiredStats.FoldToStealSBvsBTN: return StatBuilder.Create().VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromSB;
                case RequiredStats.CallToStealBBvsBTN: return StatBuilder.Create().VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromBB;
                case RequiredStats.CallToStealSBvsBTN: return StatBuilder.Create().VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromSB;
                case RequiredStats.RaiseToStealBBvsBTN: return StatBuilder.Create().VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromBB;
                case RequiredStats.RaiseToStealSBvsBTN: return StatBuilder.Create().VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromSB;
                // Any RequiredStats value without a case above throws NotImplementedException,
                // with the value in its message.
                default: throw new NotImplementedException($"Building required stat {stat} is not implemented");
            }
        }
    }
}
