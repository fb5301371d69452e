using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    // A stat's condition on a hand: options of the hand as a whole and, per street, the steps of
    // the action in the order they happen.
    [ProtoContract]
    public class Filter : MultiEntity
    {
        [ProtoMember(1)]
        public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();

        [ProtoMember(2)]
        public List<ActionInFilter> PreflopActions = new List<ActionInFilter>();

        [ProtoMember(3)]
        public List<ActionInFilter> FlopActions = new List<ActionInFilter>();

        [ProtoMember(4)]
        public List<ActionInFilter> TurnActions = new List<ActionInFilter>();

        [ProtoMember(5)]
        public List<ActionInFilter> RiverActions = new List<ActionInFilter>();

        // Set by LockConfig on pack filters whose description is not to be shown.
        [ProtoMember(6)]
        public bool IsAutoDescriptionHidden;

        // The preflop chart also shows the hands where the player took another action at the
        // filter's decision.
        [ProtoMember(7)]
        public bool BuildSecondDiagram;

        // The groups of the postflop diagram: the bit numbers of the hand values a hand makes on
        // the street of the decision; none for a preflop filter.
        public List<int> GetPostflopGroupsIds()
        {
            if (FlopActions.Count + TurnActions.Count + RiverActions.Count == 0)
                return new List<int>();
            return Enum.GetValues(typeof(HandValues)).Cast<int>().Where(x => x != 0).Select(x => Convert.ToString(x, 2).Length - 1).ToList();
        }

        // The stat is taken on a board: the filter has steps after the flop.
        public bool DependsOnBoard()
        {
            return FlopActions.Count + TurnActions.Count + RiverActions.Count > 0;
        }

        // The stat's hands are grouped by the values their hole cards make with the board.
        public bool DependsOnHoleCardsPs()
        {
            return GetPostflopGroupsIds().Count > 0;
        }

        public bool IsPreflopFilter()
        {
            return !DependsOnBoard();
        }

        public List<ActionInFilter> GetActions(Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return PreflopActions;
                case Streets.Flop:
                    return FlopActions;
                case Streets.Turn:
                    return TurnActions;
                default:
                    return RiverActions;
            }
        }

        public IEnumerable<ActionInFilter> GetAllActions(Streets street)
        {
            return GetActions(street);
        }

        public IEnumerable<ActionInFilter> GetAllPlayerActions(Streets street)
        {
            return GetActions(street).Where(x => x.IsPlayersAction);
        }

        // The steps at the start of the street that match, up to the first one that does not.
        public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> predicate, Streets street)
        {
            return GetActions(street).TakeWhile(predicate);
        }
    }
}
