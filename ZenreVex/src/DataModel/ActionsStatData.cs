/*
 * Holds the protobuf-serialized counters that the stats are built from: case and opportunity
 * counts per action type, split by hero and villains, by bet-sizing id, by board group and by date
 * span. Every class pairs a deep Clone with an AddData that adds another instance's counters into
 * this one. Together these let partial results be copied and then summed into one total. The
 * nested types reuse ActionsStatData for their per-action-type counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Cases and opportunities of each action type, indexed by the type.
    /// </summary>
    [ProtoContract]
    public class ActionsStatData
    {
        /// <summary>
        /// OverwriteList makes deserialization replace the five default zeros instead of appending
        /// to them. Both arrays are indexed by (int)ActionTypes, so every type value must fall in
        /// 0..4.
        /// </summary>
        [ProtoMember(1, OverwriteList = true)]
        public int[] Cases = new int[5];

        [ProtoMember(2, OverwriteList = true)]
        public int[] Opps = new int[5];

        /// <summary>
        /// The case and opportunity flags are counted independently; a call with both flags false
        /// changes nothing.
        /// </summary>
        public void Increment(ActionTypes type, bool isCase, bool isOpp)
        {
            Cases[(int)type] += isCase ? 1 : 0;
            Opps[(int)type] += isOpp ? 1 : 0;
        }

        public ActionsStatData Clone()
        {
            return new ActionsStatData { Cases = (int[])Cases.Clone(), Opps = (int[])Opps.Clone() };
        }

        /// <summary>
        /// The loop runs over this instance's array length, so the other instance's arrays must be
        /// at least as long.
        /// </summary>
        public void AddData(ActionsStatData other)
        {
            for (int i = 0; i < Cases.Length; i++)
            {
                Cases[i] += other.Cases[i];
                Opps[i] += other.Opps[i];
            }
        }
    }

    /// <summary>
    /// What the hero and his villains did next after the filter's action.
    /// </summary>
    [ProtoContract]
    public class NextActionStatDataSet
    {
        [ProtoMember(1)]
        public ActionsStatData Heros = new ActionsStatData();

        [ProtoMember(2)]
        public ActionsStatData Villains = new ActionsStatData();

        /// <summary>
        /// Routes the increment to the hero's or the villains' counters, so the two never mix.
        /// </summary>
        public void Increment(bool isHero, ActionTypes type, bool isCase, bool isOpp)
        {
            (isHero ? Heros : Villains).Increment(type, isCase, isOpp);
        }

        public NextActionStatDataSet Clone()
        {
            return new NextActionStatDataSet { Heros = Heros.Clone(), Villains = Villains.Clone() };
        }

        public void AddData(NextActionStatDataSet other)
        {
            Heros.AddData(other.Heros);
            Villains.AddData(other.Villains);
        }
    }

    [ProtoContract]
    public class BetSizingStatData
    {
        [ProtoMember(1)]
        public int Cases;

        [ProtoMember(2)]
        public int Opps;

        [ProtoMember(3)]
        public double ActionProfit;

        // The action taken where the sizing was open, and the hero's next action after a case.
        [ProtoMember(4)]
        public ActionsStatData HitedActions = new ActionsStatData();

        [ProtoMember(5)]
        public ActionsStatData NextHerosActions = new ActionsStatData();

        public BetSizingStatData Clone()
        {
            return new BetSizingStatData { Cases = Cases, Opps = Opps, ActionProfit = ActionProfit, HitedActions = HitedActions.Clone(), NextHerosActions = NextHerosActions.Clone() };
        }
    }

    /// <summary>
    /// Counters of each bet-sizing option, by its id.
    /// </summary>
    [ProtoContract]
    public class BetSizingDataSet
    {
        [ProtoMember(1)]
        public Dictionary<int, BetSizingStatData> BySizing = new Dictionary<int, BetSizingStatData>();

        /// <summary>
        /// The entry for a sizing id is created on first use. HitedActions counts every call under
        /// the hit action type. Profit and the hero's next action are added only on a case, and
        /// that next action is recorded as both a case and an opportunity.
        /// </summary>
        public void Increment(int betSizingId, bool isCase, bool isOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            if (!BySizing.TryGetValue(betSizingId, out var data))
                BySizing.Add(betSizingId, data = new BetSizingStatData());
            data.Cases += isCase ? 1 : 0;
            data.Opps += isOpp ? 1 : 0;
            data.HitedActions.Increment(hitedActionType, isCase, isOpp);
            if (isCase)
            {
                data.ActionProfit += actionProfit;
                if (nextHerosAction != null)
                    data.NextHerosActions.Increment(nextHerosAction.Type, true, true);
            }
        }

        public BetSizingDataSet Clone()
        {
            return new BetSizingDataSet { BySizing = BySizing.ToDictionary(x => x.Key, x => x.Value.Clone()) };
        }

        /// <summary>
        /// A sizing missing here is added as a clone, so later increments here leave the other
        /// set's objects unchanged. A sizing present in both has every field summed.
        /// </summary>
        public void AddData(BetSizingDataSet other)
        {
            foreach (var pair in other.BySizing)
            {
                if (!BySizing.TryGetValue(pair.Key, out var data))
                {
                    BySizing.Add(pair.Key, pair.Value.Clone());
                    continue;
                }
                data.Cases += pair.Value.Cases;
                data.Opps += pair.Value.Opps;
                data.ActionProfit += pair.Value.ActionProfit;
                data.HitedActions.AddData(pair.Value.HitedActions);
                data.NextHerosActions.AddData(pair.Value.NextHerosActions);
            }
        }
    }

    /// <summary>
    /// Counters of the hands on one group of boards.
    /// </summary>
    [ProtoContract]
    public class BoardGroupStatData
    {
        [ProtoMember(1)]
        public byte BoardGroupId;

        [ProtoMember(2)]
        public int Cases;

        [ProtoMember(3)]
        public int Opportunites;

        [ProtoMember(4)]
        public double ActionProfit;

        /// <summary>
        /// This may stay null when nothing was recorded; GetNextHerosActionsStatData creates it on
        /// first use.
        /// </summary>
        [ProtoMember(5)]
        public ActionsStatData NextHerosActions;

        /// <summary>
        /// Gives the serializer a parameterless constructor while keeping code from creating an
        /// entry without a board group id.
        /// </summary>
        private BoardGroupStatData()
        {
        }

        public BoardGroupStatData(byte boardGroupId)
        {
            BoardGroupId = boardGroupId;
        }

        public ActionsStatData GetNextHerosActionsStatData()
        {
            return NextHerosActions ?? (NextHerosActions = new ActionsStatData());
        }

        public BoardGroupStatData Clone()
        {
            // A null NextHerosActions stays null in the clone.
            return new BoardGroupStatData(BoardGroupId) { Cases = Cases, Opportunites = Opportunites, ActionProfit = ActionProfit, NextHerosActions = NextHerosActions?.Clone() };
        }

        public void AddData(BoardGroupStatData other)
        {
            Cases += other.Cases;
            Opportunites += other.Opportunites;
            ActionProfit += other.ActionProfit;
            // The counter here is created only when the other instance has one, so two empty
            // entries stay null after merging.
            if (other.NextHerosActions != null)
                GetNextHerosActionsStatData().AddData(other.NextHerosActions);
        }
    }

    public static class BoardGroupStatDataExtensions
    {
        /// <summary>
        /// Returns the first entry the predicate accepts, or appends a new one with the given id.
        /// The predicate should accept that new entry, or every call appends another one.
        /// </summary>
        public static BoardGroupStatData GetOrCreate(this List<BoardGroupStatData> list, Func<BoardGroupStatData, bool> match, byte boardGroupId)
        {
            var data = list.FirstOrDefault(match);
            if (data == null)
                list.Add(data = new BoardGroupStatData(boardGroupId));
            return data;
        }
    }

    /// <summary>
    /// Counters of the hands played in a period of days, the days given as date hashes.
    /// </summary>
    [ProtoContract]
    public class StatDataPeriodical
    {
        /// <summary>
        /// These counters are ushort, so in an unchecked context a sum above 65535 wraps around.
        /// </summary>
        [ProtoMember(1)]
        public ushort Cases;

        [ProtoMember(2)]
        public ushort Opps;

        [ProtoMember(3)]
        public ushort StartDate;

        [ProtoMember(4)]
        public ushort EndDate;

        public StatDataPeriodical Clone()
        {
            // A shallow copy is a full copy here because every field is a value type.
            return (StatDataPeriodical)MemberwiseClone();
        }

        /// <summary>
        /// Counts are summed, and the end is moved to the later of the two while the start is kept.
        /// Merging 10..20 with 5..30 gives 10..30.
        /// </summary>
        public void AddData(StatDataPeriodical other)
        {
            Cases += other.Cases;
            Opps += other.Opps;
            EndDate = Math.Max(EndDate, other.EndDate);
        }
    }
}
