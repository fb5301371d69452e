/*
 * Tests a tournament's info against buy-in, starting stack in big blinds, bounty, room, table size
 * and total-player conditions, and reports whether none of them is set. Ranges start open, with
 * table size from 2 to 10, and fields are serialized with protobuf-net by member number.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
    {
        [ProtoMember(1)]
        public Range BuyIn;

        [ProtoMember(2)]
        public Range InitialStacksizeInBb;

        [ProtoMember(3)]
        public bool HasBounty;

        [ProtoMember(4)]
        public Rooms? Room;

        [ProtoMember(5)]
        public Range TableSize;

        [ProtoMember(6)]
        public Range TotalPlayers;

        // Every range starts open (table sizes 2 to 10), so a new filter sets no condition.
        public TournamentInfoFilter()
        {
            BuyIn = Range.ZeroToInf;
            InitialStacksizeInBb = Range.ZeroToInf;
            TableSize = new Range(2, 10);
            TotalPlayers = Range.ZeroToInf;
        }

        #region Public Methods and Operators

        /// <summary>
        /// True only when every range still overlaps its open default and neither bounty nor room
        /// is required; ReportFilterHelper uses this to skip tournament lookups.
        /// </summary>
        public bool HitsAllHands()
        {
            if (!BuyIn.Overlaps(Range.ZeroToInf) ||
                !InitialStacksizeInBb.Overlaps(Range.ZeroToInf) ||
                HasBounty ||
                Room != null ||
                !TableSize.Overlaps(new Range(2, 10)) ||
                !TotalPlayers.Overlaps(Range.ZeroToInf))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A tournament with no buy-in or no starting stack on record passes that part only while
        /// the matching range is unset. HasBounty true requires a bounty tournament, while false
        /// accepts both.
        /// </summary>
        public bool Hits(TournamentInfo info)
        {
            bool buyInHits = info.BuyIn.HasValue
                ? BuyIn.Contains(info.BuyIn.Value)
                : BuyIn.Overlaps(Range.ZeroToInf);
            bool initialStacksizeHits = info.InitialStacksizeInBb.HasValue
                ? InitialStacksizeInBb.Contains(info.InitialStacksizeInBb.Value)
                : InitialStacksizeInBb.Overlaps(Range.ZeroToInf);
            if (buyInHits &&
                initialStacksizeHits &&
                ((HasBounty && info.HasBounty) || !HasBounty) &&
                (!Room.HasValue || info.Room == Room.Value) &&
                TableSize.Contains(info.TableSize) &&
                TotalPlayers.Contains(info.TotalPlayers))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Field-by-field comparison of all six conditions.
        /// </summary>
        public bool Equals(TournamentInfoFilter other)
        {
            if (BuyIn.Equals(other.BuyIn) &&
                InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) &&
                HasBounty == other.HasBounty &&
                Room == other.Room &&
                TableSize.Equals(other.TableSize) &&
                TotalPlayers.Equals(other.TotalPlayers))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
