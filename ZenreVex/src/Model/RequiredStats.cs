using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    // Built-in stats that some cells need computed while hands are imported.
    public enum RequiredStats
    {
        FoldToStealBBvsBTN,
        FoldToStealSBvsBTN,
        CallToStealBBvsBTN,
        CallToStealSBvsBTN,
        RaiseToStealBBvsBTN,
        RaiseToStealSBvsBTN
    }

    public static class RequiredStatsHelper
    {
        // The two blinds' answers to a steal from the button with this action; none for checks
        // and bets.
        public static IEnumerable<RequiredStats> GetBlindsVsStealStats(ActionTypes actionType)
        {
            switch (actionType)
            {
                case ActionTypes.Fold:
                    return new[] { RequiredStats.FoldToStealBBvsBTN, RequiredStats.FoldToStealSBvsBTN };
                case ActionTypes.Call:
                    return new[] { RequiredStats.CallToStealBBvsBTN, RequiredStats.CallToStealSBvsBTN };
                case ActionTypes.Raise:
                    return new[] { RequiredStats.RaiseToStealBBvsBTN, RequiredStats.RaiseToStealSBvsBTN };
                default:
                    return new RequiredStats[0];
            }
        }
    }
}
