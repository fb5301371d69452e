/*
 * Collects the hand ids for one preflop range group and records each hand's preflop number in the
 * group's intersection range.
 */
using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataModel
{
    public class PreflopRangeGroupData
    {
        public PreflopRangeGroup Group;
        public PreflopRangeHoldem IntersectionRange;
        private List<int> _handIds;

        public List<int> HandIds
        {
            get { return _handIds; }
            set { _handIds = value; }
        }

        public int HandsCount { get { return HandIds.Count; } }

        /// <summary>
        /// Both overloads need IntersectionRange and HandIds assigned beforehand; a null field
        /// throws NullReferenceException.
        /// </summary>
        public void AddPreflopHand(int handNumber, int handId)
        {
            IntersectionRange.AddHandNumber(handNumber);
            HandIds.Add(handId);
        }

        /// <summary>
        /// Records the preflop hand number once for the whole batch of hand ids.
        /// </summary>
        public void AddPreflopHand(int preflopHandNumber, List<int> handIds)
        {
            IntersectionRange.AddHandNumber(preflopHandNumber);
            HandIds.AddRange(handIds);
        }
    }
}
