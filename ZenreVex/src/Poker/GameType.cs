/*
 * Describes a kind of poker game as a set of flags plus three ranges (players in hand, table size,
 * big-blind amount), and serializes it with protobuf-net. Equals compares it field by field,
 * IsSubtypeOf checks whether it is at least as narrow as another description, and Hits tests a
 * parsed Hand against it, so an instance works as a filter. A cleared flag adds no constraint in
 * IsSubtypeOf or Hits.
 */
using System;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public class GameType : IEquatable<GameType>
    {
        [ProtoMember(1, IsRequired = true)] public bool IsHoldem { get; set; }
        [ProtoMember(2, IsRequired = true)] public bool IsOmaha { get; set; }
        [ProtoMember(3, IsRequired = true)] public bool IsNoLimit { get; set; }
        [ProtoMember(4, IsRequired = true)] public bool IsPotLimit { get; set; }
        [ProtoMember(5, IsRequired = true)] public bool IsLimit { get; set; }
        [ProtoMember(6, IsRequired = true)] public bool IsCash { get; set; }
        [ProtoMember(7, IsRequired = true)] public bool IsTourney { get; set; }
        [ProtoMember(9, IsRequired = true)] public bool IsZoom { get; set; }
        [ProtoMember(10, IsRequired = true)] public bool IsCap { get; set; }
        [ProtoMember(11, IsRequired = true)] public Range PlayersInHandRange { get; set; }
        [ProtoMember(12, IsRequired = true)] public Range BBAmountRange { get; set; }
        [ProtoMember(13, IsRequired = true)] public bool IsNoLimitOrPotLimit { get; set; }
        [ProtoMember(14, IsRequired = true)] public Range TableSizeRange { get; set; }
        [ProtoMember(15, IsRequired = true)] public bool HasStraddlePoster;
        
        /// <summary>
        /// Builds a new instance on each access, so callers may change the result; the assignments
        /// only restate the bool defaults, and no range is set.
        /// </summary>
        public static GameType Empty =>
            new GameType()
            {
                IsHoldem = false,
                IsCash = false,
                IsNoLimitOrPotLimit = false,                
            };

        /// <summary>
        /// Compares every flag and range; other must not be null because its members are read
        /// directly.
        /// </summary>
        public bool Equals(GameType other)
        {
            if (IsCash != other.IsCash 
                || IsTourney != other.IsTourney 
                || !PlayersInHandRange.Equals(other.PlayersInHandRange) 
                || !TableSizeRange.Equals(other.TableSizeRange) 
                || IsHoldem != other.IsHoldem || IsOmaha != other.IsOmaha 
                || IsCap != other.IsCap
                || IsNoLimit != other.IsNoLimit || IsPotLimit != other.IsPotLimit || IsLimit != other.IsLimit || IsZoom != other.IsZoom
                || !BBAmountRange.Equals(other.BBAmountRange)
                || HasStraddlePoster != other.HasStraddlePoster
                || IsNoLimitOrPotLimit != other.IsNoLimitOrPotLimit
                )
                return false;

            return true;
        }

        /// <summary>
        /// True when this type is at least as narrow as other: each flag set on other must be set
        /// here, and each range of other that is not its full default span must overlap this one's.
        /// Overlap is enough: other's players 2-6 and this 5-9 pass.
        /// </summary>
        public bool IsSubtypeOf(GameType other)
        {
            if (other.HasStraddlePoster && !HasStraddlePoster)
                return false;
            
            if (!other.PlayersInHandRange.IsFrom2To10 && !other.PlayersInHandRange.Overlaps(this.PlayersInHandRange))
                return false;

            if (!other.TableSizeRange.IsFrom2To10 && !other.TableSizeRange.Overlaps(this.TableSizeRange))
                return false;

            if (!other.BBAmountRange.IsZeroToInf && !other.BBAmountRange.Overlaps(this.BBAmountRange))
                return false;

            // A no-limit-or-pot-limit requirement is also met by a plain no-limit type.
            if (other.IsNoLimitOrPotLimit && !IsNoLimitOrPotLimit)
            {
                if (!IsNoLimit)
                    return false;
            }

            if (other.IsNoLimit)
            {
                if (!IsNoLimit)
                    return false;
            }

            if (other.IsLimit && !IsLimit)
                return false;
            
            if (other.IsCash && !IsCash
                || other.IsTourney && !IsTourney
                || other.IsCap && !IsCap
                || other.IsHoldem && !IsHoldem
                || other.IsOmaha && !IsOmaha
                || other.IsPotLimit && !IsPotLimit
                || other.IsZoom && !IsZoom)
                return false;
            
            return true;
        }

        public bool Hits(Hand hand)
        {
            if (IsLimit && !hand.IsLimit)
                return false;
            
            // IsHoldem only rejects Omaha hands rather than requiring a Hold'em flag, and IsCash
            // below likewise only rejects tourney hands.
            if (IsHoldem && hand.IsOmaha
            || IsOmaha && !hand.IsOmaha
            || HasStraddlePoster && !hand.HasStraddle
            || !BBAmountRange.Contains(hand.BBAmount))
                return false;
            
            if (IsNoLimit && (hand.IsLimit || hand.IsPotLimit))
                return false;

            if (IsPotLimit && !hand.IsPotLimit)
                return false;
            
            if (IsTourney && !hand.IsTourney
            || IsCash && hand.IsTourney
            || !PlayersInHandRange.Contains(hand.Players.Count)
            || !TableSizeRange.Contains(hand.TableSize)
            || IsCap && !hand.IsCap)
                return false;

            if (IsZoom && !hand.IsZoom)
                return false;

            // Reached only after every earlier check passed: pot-limit hands pass, limit hands
            // fail, and other hands pass only if uncapped, so a capped no-limit hand is rejected.
            if (IsNoLimitOrPotLimit)
            {
                if (hand.IsPotLimit)
                    return true;

                if (hand.IsLimit)
                    return false;

                return !hand.IsCap;
            }

            return true;
        }
    }
}
