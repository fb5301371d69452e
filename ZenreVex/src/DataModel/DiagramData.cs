/*
 * Keeps the individual hands behind the preflop 13x13 chart and the postflop diagram. Each hand
 * carries its id, whether it was against the hero, a date hash, a bet-sizing id and its action
 * profit. AddHand can reject a hand already stored for the same sizing and either puts it at the
 * front or appends it. Clone copies the list, and AddData appends another list without checking
 * for duplicates. GetDataForGroups filters, optionally sorts, and buckets the postflop hands by
 * group id into a PostflopDiagramDataProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand in the preflop chart: its cell (counted row by row from AA, suited above the
    /// diagonal) and how it went.
    /// </summary>
    [ProtoContract]
    public class PreflopCellHandData
    {
        [ProtoMember(1)] public int CellNmb;
        [ProtoMember(2)] public int HandId;
        [ProtoMember(3)] public bool IsVsHero;
        [ProtoMember(4)] public ushort DateHash;
        [ProtoMember(5)] public bool IsRaise;
        [ProtoMember(6)] public int BetSizingId;
        [ProtoMember(7)] public double ActionProfit;
        [ProtoMember(8)] public bool FacedRaiseOrBet;
    }

    /// <summary>
    /// The hands of a stat on the 13x13 preflop chart, the newest first when inserted, and how
    /// often the player raised or called where he could.
    /// </summary>
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight
    {
        [ProtoMember(1)] public List<PreflopCellHandData> Hands = new List<PreflopCellHandData>();
        [ProtoMember(2)] public int RaiseCases;
        [ProtoMember(3)] public int RaiseOpps;
        [ProtoMember(4)] public int CallCases;
        [ProtoMember(5)] public int CallOpps;

        public void AddHand(PocketCards cards, int handIdInDb, bool insert, bool isVsHero, ushort dateHash, bool isRaise, int betSizingId, double actionProfit, bool facedRaiseOrBet, bool allowDuplicates)
        {
            // A hand is kept once per bet sizing unless duplicates are asked for.
            if (!allowDuplicates && Hands.Any(x => x.HandId == handIdInDb && x.BetSizingId == betSizingId))
                return;
            // The duplicate check above scans the whole list, so adding n hands costs on the order
            // of n² comparisons.
            var hand = new PreflopCellHandData
            {
                CellNmb = GetCellNmb(cards),
                HandId = handIdInDb, IsVsHero = isVsHero, DateHash = dateHash, IsRaise = isRaise,
                BetSizingId = betSizingId, ActionProfit = actionProfit, FacedRaiseOrBet = facedRaiseOrBet
            };
            // Inserting at index 0 puts hands added later ahead of earlier ones.
            if (insert)
                Hands.Insert(0, hand);
            else
                Hands.Add(hand);
        }

        // The hold'em chart's cell of the two cards: suited above the diagonal, offsuit below.
        public static int GetCellNmb(PocketCards cards)
        {
            // Only the first two cards are read.
            var first = cards.ListCards[0];
            var second = cards.ListCards[1];
            // The ranks are turned into chart indexes, so a rank of 14 gives 0 and a rank of 2
            // gives 12.
            int high = 14 - Math.Max(first.Rank, second.Rank), low = 14 - Math.Min(first.Rank, second.Rank);
            // The index order is swapped for offsuit hands: ranks 14 and 13 give (0, 1) when
            // suited and (1, 0) when not. A pair gives the same pair of indexes either way.
            return first.Suit == second.Suit ? PreflopDiagramHelper.GetCellNmb(high, low) : PreflopDiagramHelper.GetCellNmb(low, high);
        }

        /// <summary>
        /// A hit and an opportunity are counted separately, so a caller can record an opportunity
        /// without a hit.
        /// </summary>
        public void IncrementRaiseStat(bool hit, bool opp)
        {
            RaiseCases += hit ? 1 : 0;
            RaiseOpps += opp ? 1 : 0;
        }

        public void IncrementCallStat(bool hit, bool opp)
        {
            CallCases += hit ? 1 : 0;
            CallOpps += opp ? 1 : 0;
        }

        public bool IsEmpty() => Hands.Count == 0;

        public PreflopDiagramDataMemoryLight Clone()
        {
            // The clone gets its own list but shares the hand records with the original.
            return new PreflopDiagramDataMemoryLight { Hands = Hands.ToList(), RaiseCases = RaiseCases, RaiseOpps = RaiseOpps, CallCases = CallCases, CallOpps = CallOpps };
        }

        public void AddData(PreflopDiagramDataMemoryLight other)
        {
            // The other instance's hands are appended after this one's without the duplicate
            // check, and the hand records are shared.
            Hands.AddRange(other.Hands);
            RaiseCases += other.RaiseCases;
            RaiseOpps += other.RaiseOpps;
            CallCases += other.CallCases;
            CallOpps += other.CallOpps;
        }
    }

    /// <summary>
    /// One hand in the postflop diagram: the filter's hand-strength groups and the board groups it
    /// hit, and how it went.
    /// </summary>
    [ProtoContract]
    public class PostflopCellHandData
    {
        [ProtoMember(1)] public int HandId;
        [ProtoMember(2)] public List<int> Groups = new List<int>();
        [ProtoMember(3)] public List<byte> BoardGroups = new List<byte>();
        [ProtoMember(4)] public bool IsVsHero;
        [ProtoMember(5)] public ushort DateHash;
        [ProtoMember(6)] public int BetSizingId;
        [ProtoMember(7)] public double ActionProfit;
        [ProtoMember(8)] public bool FacedRaiseOrBet;
    }

    [ProtoContract]
    public class PostflopDiagramDataMemoryLight
    {
        [ProtoMember(1)] public List<PostflopCellHandData> Hands = new List<PostflopCellHandData>();

        public void AddHand(int handIdInDb, List<int> groups, bool insert, bool isVsHero, List<byte> boardGroups, ushort dateHash, int betSizingId, double actionProfit, bool facedRaiseOrBet, bool allowDuplicates)
        {
            if (!allowDuplicates && Hands.Any(x => x.HandId == handIdInDb && x.BetSizingId == betSizingId))
                return;
            var hand = new PostflopCellHandData
            {
                HandId = handIdInDb, Groups = groups.ToList(), BoardGroups = boardGroups?.ToList() ?? new List<byte>(), IsVsHero = isVsHero,
                DateHash = dateHash, BetSizingId = betSizingId, ActionProfit = actionProfit, FacedRaiseOrBet = facedRaiseOrBet
            };
            if (insert)
                Hands.Insert(0, hand);
            else
                Hands.Add(hand);
        }

        public bool IsEmpty() => Hands.Count == 0;

        public PostflopDiagramDataMemoryLight Clone()
        {
            return new PostflopDiagramDataMemoryLight { Hands = Hands.ToList() };
        }

        public void AddData(PostflopDiagramDataMemoryLight other)
        {
            Hands.AddRange(other.Hands);
        }

        // The hands of each of the groups, the newest first when sorted.
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupIds, Func<PostflopCellHandData, bool> handFilter, bool toSort, bool excludeIfFacedRaiseOrBet)
        {
            // A null filter lets every hand through, and excludeIfFacedRaiseOrBet drops the hands
            // that faced a raise or bet.
            var hands = Hands.Where(x => (handFilter == null || handFilter(x)) && !(excludeIfFacedRaiseOrBet && x.FacedRaiseOrBet));
            if (toSort)
                hands = hands.OrderByDescending(x => x.DateHash);
            var list = hands.ToList();
            // A hand in several of the requested groups appears in each group's list. A repeated
            // id in groupIds makes ToDictionary throw.
            return new PostflopDiagramDataProxy { HandsByGroup = groupIds.ToDictionary(id => id, id => list.Where(x => x.Groups.Contains(id)).ToList()) };
        }
    }

    public class PostflopDiagramDataProxy
    {
        /// <summary>
        /// GetDataForGroups leaves this unset.
        /// </summary>
        public StatData StatData { get; set; }
        public Dictionary<int, List<PostflopCellHandData>> HandsByGroup;
    }
}
