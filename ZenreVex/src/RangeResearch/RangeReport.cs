using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A range research report: the players it takes (room, alias, colour marker, regular or fish,
    /// ranges of their stats, an expression over their stats) in one game type, and, for a custom
    /// filter or popup, the stats it calculates over their hands.
    /// </summary>
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        [ProtoMember(1)]
        public BaseStatsRange BaseStatsRange = new BaseStatsRange();

        [ProtoMember(2)]
        public string Expression;

        [ProtoMember(3)]
        public bool IsReg;

        [ProtoMember(4)]
        public bool IsFish;

        [ProtoMember(5)]
        public Guid ColorMarkerId;

        [ProtoMember(6)]
        public int GameTypeOptionId;

        [ProtoMember(7)]
        public int PopupProfileId;

        [ProtoMember(8)]
        public Rooms? Room;

        [ProtoMember(9)]
        public int AliasId;

        [ProtoMember(10)]
        public Filter CustomFilter;

        [ProtoMember(11)]
        public Popup CustomPopup;

        public bool IsCustomFilterReport => CustomFilter != null;

        public bool IsCustomPopupReport => CustomPopup != null;

        // The filters of the custom filter or popup, whose stats the build calculates from hands.
        public IEnumerable<Filter> StatsToCalculate => IsCustomFilterReport ? new[] { CustomFilter }
            : CustomPopup?.GetFiltersToImport(new HashSet<int>()).Distinct().Select(x => x.GetEntity<Filter>()).NotNull() ?? Enumerable.Empty<Filter>();

        public bool HasStatsToCalculate => StatsToCalculate.Any();

        // No condition narrows the players down.
        public bool HitsAllPlayers()
        {
            return Room == null && AliasId == 0 && ColorMarkerId == Guid.Empty && !IsReg && !IsFish
                   && BaseStatsRange.StatRanges.Count == 0 && BaseStatsRange.HandsRange.IsZeroToInf && string.IsNullOrWhiteSpace(Expression);
        }
    }

    // The player's hands in the report's game type and the values of his stats lie in these ranges.
    [ProtoContract]
    public class BaseStatsRange
    {
        [ProtoMember(1)]
        public Range HandsRange = Range.ZeroToInf;

        [ProtoMember(2)]
        public List<FilterStatRange> StatRanges = new List<FilterStatRange>();
    }
}
