/*
 * Settings that decide when a HUD or popup element is shown: number ranges, flags, positions,
 * filter ids and rooms, all stored by protobuf. A new object sets no condition, because every
 * range spans zero to infinity and the player counts span 2 to 10. IsDefault and Equals compare
 * objects through their SerializeToBytes output. CanHitOnHandStart tells whether the conditions
 * can be settled before any action of the hand.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    // When a HUD or popup element is shown.
    [ProtoContract]
    public class DisplayOptions
    {
        // The element is never shown.
        [ProtoMember(1)]
        public bool IsIgnored;

        /// <summary>
        /// Protobuf keys members by tag number, not by name, so a field may be renamed but its tag
        /// must stay and no tag may be reused. Each range starts as Range.ZeroToInfInstance.
        /// </summary>
        [ProtoMember(2)]
        public Range HandsRange = Range.ZeroToInfInstance;

        [ProtoMember(3)]
        public Range EffInitialStackAmongNextPlayersInBB = Range.ZeroToInfInstance;

        [ProtoMember(4)]
        public Range EffInitialStackAmongNextPlayersInM = Range.ZeroToInfInstance;

        [ProtoMember(5)]
        public Range EffStackOnFirstActionRange = Range.ZeroToInfInstance;

        [ProtoMember(6)]
        public Range EffStackOnFirstActionAmongVpipedRange = Range.ZeroToInfInstance;

        [ProtoMember(7)]
        public Range Chipsum = Range.ZeroToInfInstance;

        [ProtoMember(8)]
        public Range BBRange = Range.ZeroToInfInstance;

        [ProtoMember(9)]
        public Range Ante = Range.ZeroToInfInstance;

        [ProtoMember(10)]
        public Range InitialStacksizeInBBRange = Range.ZeroToInfInstance;

        [ProtoMember(11)]
        public Range InitialStacksizeInMRange = Range.ZeroToInfInstance;

        [ProtoMember(12)]
        public Range EffInitialStacksizeInBBRange = Range.ZeroToInfInstance;

        [ProtoMember(13)]
        public Range EffInitialStacksizeInMRange = Range.ZeroToInfInstance;

        [ProtoMember(14)]
        public Range EffInitialStackVsHeroInBB = Range.ZeroToInfInstance;

        [ProtoMember(15)]
        public Range EffInitialStackVsHeroInM = Range.ZeroToInfInstance;

        [ProtoMember(16)]
        public Range HerosInitialStacksizeInBBRange = Range.ZeroToInfInstance;

        [ProtoMember(17)]
        public Range HerosInitialStacksizeInMRange = Range.ZeroToInfInstance;

        [ProtoMember(18)]
        public Range Opportunities = Range.ZeroToInfInstance;

        /// <summary>
        /// The 2 to 10 starting value is part of Default, so narrowing it makes IsDefault false,
        /// while 2 to 10 itself keeps it true.
        /// </summary>
        [ProtoMember(19)]
        public Range InitialPlayersRange = new Range(2, 10);

        [ProtoMember(20)]
        public Range PlayersLeftRange = new Range(2, 10);

        /// <summary>
        /// IsRequired makes protobuf write this member even when it is false. Without it a saved
        /// false would be left out, and loading would keep the true set here.
        /// </summary>
        [ProtoMember(21, IsRequired = true)]
        public bool IsEffStackOnFirstActionInBB = true;

        [ProtoMember(22, IsRequired = true)]
        public bool IsEffStackOnFirstActionAmongVpipedInBB = true;

        [ProtoMember(23, IsRequired = true)]
        public bool ShowOnPreflop = true;

        [ProtoMember(24, IsRequired = true)]
        public bool ShowOnFlop = true;

        [ProtoMember(25, IsRequired = true)]
        public bool ShowOnTurn = true;

        [ProtoMember(26, IsRequired = true)]
        public bool ShowOnRiver = true;

        [ProtoMember(27)]
        public bool IsZoom;

        [ProtoMember(28)]
        public bool IsNotPacific;

        [ProtoMember(29)]
        public bool IsReg;

        [ProtoMember(30)]
        public bool IsFish;

        [ProtoMember(31)]
        public bool IsInPositionToHeroPreflop;

        [ProtoMember(32)]
        public bool IsOutOfPositionToHeroPreflop;

        [ProtoMember(33)]
        public bool IsInPositionToHero;

        [ProtoMember(34)]
        public bool IsOutOfPositionToHero;

        [ProtoMember(35)]
        public bool HideWhenPlayerFolded;

        [ProtoMember(36)]
        public bool IsExcludingFiltersOR;

        [ProtoMember(37)]
        public bool IsIncludingFiltersOR;

        [ProtoMember(38)]
        public bool IsPlayerDid3bet;

        [ProtoMember(39)]
        public bool IsPlayerDidCall3bet;

        [ProtoMember(40)]
        public bool IsPlayerDidCallOpenRaise;

        [ProtoMember(41)]
        public bool IsPlayerDidOpenRaise;

        [ProtoMember(42)]
        public bool IsHuOnFlop;

        [ProtoMember(43)]
        public bool IsOpportunityFilterIdSetManually;

        [ProtoMember(44)]
        public bool PlayerPostedStraddle;

        [ProtoMember(45)]
        public bool PlayerNotPostedStraddle;

        [ProtoMember(46)]
        public bool HeroPostedStraddle;

        [ProtoMember(47)]
        public bool HeroNotPostedStraddle;

        [ProtoMember(48)]
        public bool HandHasStraddle;

        [ProtoMember(49)]
        public bool HandHasNotStraddle;

        /// <summary>
        /// AllPositions is the starting value; IsRequired stops a saved value from being skipped
        /// and then replaced by this default on load.
        /// </summary>
        [ProtoMember(50, IsRequired = true)]
        public Positions Position = PositionExtensions.AllPositions;

        [ProtoMember(51, IsRequired = true)]
        public Positions HerosPosition = PositionExtensions.AllPositions;

        [ProtoMember(52)]
        public List<int> FiltersToHit = new List<int>();

        [ProtoMember(53)]
        public List<int> ExcludingFilters = new List<int>();

        [ProtoMember(54)]
        public int OpportuniesFilterId;

        // Null when the rooms set no condition.
        [ProtoMember(55)]
        public List<Rooms> IncludingRooms;

        /// <summary>
        /// This has no initializer, so it is null until set or loaded, like IncludingRooms.
        /// </summary>
        [ProtoMember(56)]
        public List<Rooms> ExcludingRooms;

        [ProtoMember(57)]
        public bool IsPacific;

        // The options that set no condition: the element is always shown.
        public static DisplayOptions Default => new DisplayOptions();

        /// <summary>
        /// Default builds a new object on every call, so nothing a caller does to one instance can
        /// shift the baseline compared here.
        /// </summary>
        public bool IsDefault()
        {
            return Equals(Default);
        }

        // No condition needs an action of the hand, so the options can be decided when it starts.
        public bool CanHitOnHandStart()
        {
            // Any excluding filter, any of the player-did flags, IsHuOnFlop, a hidden preflop, or
            // a narrowed EffStackOnFirstActionAmongVpipedRange gives false. For example,
            // IsPlayerDid3bet alone gives false. A narrowed HandsRange alone still gives true,
            // because that range is not checked here.
            return ExcludingFilters.Count == 0 && !IsPlayerDid3bet && !IsPlayerDidCall3bet && !IsPlayerDidCallOpenRaise && !IsPlayerDidOpenRaise
                   && !IsHuOnFlop && ShowOnPreflop && EffStackOnFirstActionAmongVpipedRange.IsZeroToInf;
        }

        // The same conditions: every stored member has the same value.
        public bool Equals(DisplayOptions other)
        {
            // A null argument gives false. Otherwise the SerializeToBytes output of both objects
            // must match byte for byte. Only calls typed as DisplayOptions reach this overload;
            // object.Equals and GetHashCode keep their usual behavior.
            return other != null && this.SerializeToBytes().SequenceEqual(other.SerializeToBytes());
        }
    }
}
