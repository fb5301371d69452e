using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    // Whether a player's own statistics fall inside a filter step's stat ranges.
    public interface IActionHitsStatRanges
    {
        bool Hits(string nickname, List<FilterStatRange> statRanges, Rooms room, GameTypeOption gameTypeOption, PlayerStatisticsData psd);
    }

    public static class StatRangesHelper
    {
        // A stat without opportunities has no value and is in no range.
        public static bool HitsStatsRange(FilterStatRange range, StatValue statValue)
        {
            return statValue.Value.HasValue && range.Range.Contains(statValue.Value.Value);
        }
    }
}
