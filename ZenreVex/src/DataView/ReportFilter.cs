using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // The whole report filter: the hand conditions, the tournament conditions and the rebuys of
    // the player in the hand's tournament. A new filter sets no condition.
    [ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        [ProtoMember(1)]
        public ReportHandDataFilter ReportHandDataFilter = new ReportHandDataFilter();

        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter = new TournamentInfoFilter();

        [ProtoMember(3)]
        public Range RebuysRange { get; set; } = Range.ZeroToInf;

        public bool IsRebuysRangeDefault => RebuysRange.Overlaps(Range.ZeroToInf);

        public bool HitsAllHands()
        {
            return ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllHands() && IsRebuysRangeDefault;
        }

        public bool Equals(ReportFilter other)
        {
            return ReportHandDataFilter.Equals(other.ReportHandDataFilter) && TournamentInfoFilter.Equals(other.TournamentInfoFilter) &&
                   RebuysRange.Equals(other.RebuysRange);
        }
    }

    // The player made the given action on the given street; without an action it sets no
    // condition.
    [ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        [ProtoMember(1)]
        public Streets Street = Streets.Preflop;

        [ProtoMember(2)]
        public ActionTypes? ActionType;

        public bool Hits(ReportHandData data)
        {
            return ActionType == null || (data.HeroActions & ReportHandData.ActionBit(Street, ActionType.Value)) != 0;
        }

        public bool HitsAllHands()
        {
            return ActionType == null;
        }

        public bool Equals(ReportHandDataActionFilter other)
        {
            return ActionType == other.ActionType && (ActionType == null || Street == other.Street);
        }
    }

    // Puts a report row into its group (game type, position...).
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }
}
