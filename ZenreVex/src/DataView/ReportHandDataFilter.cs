/*
 * Describes a set of conditions on report hand data and tests hands against them. Apart from the
 * nested action filter, each field's condition is off at its default: a false flag, a null value,
 * Positions.None, an open range, or hours 0 and 0. A true flag requires the matching hand property
 * rather than its absence. Hits rejects a hand at the first failing condition and ends with the
 * played-hour window. HitsAllHands reports whether no condition is set, so callers can skip
 * filtering, and Equals compares every field.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The ProtoMember numbers identify fields in the serialized data, so changing or reusing one
    /// would misread stored filters.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        [ProtoMember(1)]
        public Rooms? Room;

        [ProtoMember(2)]
        public Range FishCount;

        [ProtoMember(3)]
        public Range BbAmount;

        [ProtoMember(4)]
        public bool IsZoom;

        [ProtoMember(5)]
        public bool IsCap;

        [ProtoMember(6)]
        public bool IsLimit;

        [ProtoMember(7)]
        public bool IsPotLimit;

        [ProtoMember(8)]
        public Range PlayersInHand;

        [ProtoMember(9)]
        public Range TableSize;

        [ProtoMember(10)]
        public Range InitialStacksize;

        [ProtoMember(11)]
        public bool? WentToShowdown;

        [ProtoMember(12)]
        public int? DistanceToFish;

        [ProtoMember(13)]
        public Range MaxFishVpip;

        [ProtoMember(14)]
        public bool IsNoLimit;

        [ProtoMember(15)]
        public bool IsHoldem;

        [ProtoMember(16)]
        public bool IsOmaha;

        [ProtoMember(17)]
        public Range CurrentSessionLengthMinutes;

        [ProtoMember(18)]
        public PreflopRangeHoldem PreflopRange;

        [ProtoMember(19)]
        public bool WonHand;

        [ProtoMember(20)]
        public bool SomeonePostedBlindsOutOfQueue;

        /// <summary>
        /// Action conditions are delegated to this nested filter, created up front so Hits,
        /// HitsAllHands and Equals can call it directly.
        /// </summary>
        [ProtoMember(21)]
        public ReportHandDataActionFilter ActionFilter = new ReportHandDataActionFilter();

        [ProtoMember(22)]
        public Positions PlayerPositions;

        [ProtoMember(23)]
        public Positions PositionsOfFirstRaiser;

        [ProtoMember(24)]
        public bool IsInPositionFlop;

        [ProtoMember(25)]
        public bool IsOutOfPositionFlop;

        [ProtoMember(26)]
        public bool IsRegularTable;

        [ProtoMember(27)]
        public int DatePlayedHourLeft;

        /// <summary>
        /// IsRequired makes protobuf-net write this hour even when it is zero.
        /// </summary>
        [ProtoMember(28, IsRequired = true)]
        public int DatePlayedHourRight;

        /// <summary>
        /// Shared instance with every range open.
        /// </summary>
        public static ReportHandDataFilter Default = new ReportHandDataFilter();

        // Every range starts open, so a new filter sets no condition.
        public ReportHandDataFilter()
        {
            FishCount = Range.ZeroToInf;
            BbAmount = Range.ZeroToInf;
            PlayersInHand = Range.ZeroToInf;
            TableSize = Range.ZeroToInf;
            InitialStacksize = Range.ZeroToInf;
            MaxFishVpip = Range.ZeroToInf;
            CurrentSessionLengthMinutes = Range.ZeroToInf;
        }

        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1123:DoNotPlaceRegionsWithinElements", Justification = "Reviewed. Suppression is OK here.")]
        #region Public Methods and Operators

        public bool Hits(ReportHandData data)
        {
            // Flags require, not exclude: IsLimit true keeps only limit hands, while false keeps
            // all. IsNoLimit keeps hands that are neither limit nor pot limit. Position filters
            // pass when any chosen position intersects the hand's, and a first-raiser filter
            // rejects hands with no first raiser recorded. The stack range is tested in big
            // blinds, so a stack of 10000 with BBAmount 100 is checked as 100.
            if ((IsRegularTable && !data.IsRegularTable) ||
                (IsLimit && !data.IsLimit) || 
                (IsPotLimit && !data.IsPotLimit) ||
                (IsNoLimit && (data.IsLimit || data.IsPotLimit)) ||
                (IsHoldem && data.IsOmaha) ||
                (IsOmaha && !data.IsOmaha) ||
                (WonHand && !data.WonHand) ||
                (SomeonePostedBlindsOutOfQueue && !data.SomeonePostedBlindsOutOfQueue) ||
                !PlayersInHand.Contains(data.InitialPlayersCount, 0) ||
                !ActionFilter.Hits(data) ||
                (PlayerPositions != Positions.None &&
                 !PlayerPositions.Intersect(data.Position)) ||
                (PositionsOfFirstRaiser != Positions.None &&
                 (data.PositionOfFirstRaiser == null ||
                  !PositionsOfFirstRaiser.Intersect(data.PositionOfFirstRaiser.Value))) ||
                (IsInPositionFlop && !data.IsInPositionFlop) ||
                (IsOutOfPositionFlop && !data.IsOutOfPositionFlop) ||
                (Room.HasValue && data.Room != Room.Value) ||
                !FishCount.Contains(data.FishCount) ||
                !BbAmount.Contains(data.BbAmountInDollarsOrChips) ||
                !TableSize.Contains(data.TableSize) ||
                !InitialStacksize.Contains(data.InitialStackSize / data.BBAmount))
            {
                return false;
            }

            // Null means either outcome; otherwise the showdown flag must match.
            if (WentToShowdown.HasValue && data.WentToSd != WentToShowdown.Value)
            {
                return false;
            }

            if (IsZoom && !data.IsZoom)
            {
                return false;
            }

            if (IsCap && !data.IsCap)
            {
                return false;
            }

            // A set distance only passes through ContainsFishShifted, which fails for hands with
            // no fish or more than one.
            if (DistanceToFish != null &&
                !ContainsFishShifted(
                    data.Position,
                    data.FishPositions,
                    data.InitialPlayersCount,
                    data.FishCount,
                    data.HasStraddle))
            {
                return false;
            }

            // As in HitsAllHands, Overlaps against an open range serves as the test for an unset
            // range. Once the range is set, a hand without fish fails because there is no fish
            // VPIP to compare.
            if (!MaxFishVpip.Overlaps(Range.ZeroTo100))
            {
                if (data.FishCount <= 0 || !MaxFishVpip.Contains(data.MaxFishVpip))
                {
                    return false;
                }
            }

            if (PreflopRange != null)
            {
                // The hole cards' cell number indexes the preflop range grid; a hand whose cell is
                // unknown fails.
                int? prefHoleCardsCellNmb = data.HoleCardsCellNmb;
                if (!prefHoleCardsCellNmb.HasValue || !PreflopRange.Range[prefHoleCardsCellNmb.Value])
                {
                    return false;
                }
            }

            return HitsDatePlayedHour(data.Date);
        }

        /// <summary>
        /// Hours are inclusive and compared with the hand date's Hour. Left greater than Right
        /// wraps past midnight: 22 and 3 accept 22, 23 and 0 through 3, while 9 and 17 accept 9
        /// through 17. Both zero means no window.
        /// </summary>
        public bool HitsDatePlayedHour(DateTime datePlayed)
        {
            if (DatePlayedHourLeft == 0 && DatePlayedHourRight == 0)
            {
                return true;
            }

            if (DatePlayedHourLeft > DatePlayedHourRight)
            {
                if (datePlayed.Hour >= DatePlayedHourLeft)
                {
                    return true;
                }

                return datePlayed.Hour <= DatePlayedHourRight;
            }

            return datePlayed.Hour >= DatePlayedHourLeft &&
                   datePlayed.Hour <= DatePlayedHourRight;
        }

        /// <summary>
        /// Each condition is compared with a freshly built filter whose ranges are the open
        /// defaults, so the answer follows the constructor's defaults if they change.
        /// </summary>
        public bool HitsAllHands()
        {
            var valid = new ReportHandDataFilter();

            if (CurrentSessionLengthMinutes.Overlaps(valid.CurrentSessionLengthMinutes) &&
                Room == null &&
                PositionsOfFirstRaiser == Positions.None &&
                PlayerPositions == Positions.None &&
                ActionFilter.HitsAllHands() &&
                FishCount.Overlaps(valid.FishCount) &&
                BbAmount.Overlaps(valid.BbAmount) &&
                PlayersInHand.Overlaps(valid.PlayersInHand) &&
                TableSize.Overlaps(valid.TableSize) &&
                InitialStacksize.Overlaps(valid.InitialStacksize) &&
                WentToShowdown == null &&
                IsCap == false &&
                IsLimit == false && IsZoom == false && IsRegularTable == false && IsPotLimit == false &&
                IsNoLimit == false && IsHoldem == false && IsOmaha == false &&
                IsInPositionFlop == false && IsOutOfPositionFlop == false && DistanceToFish == null &&
                WonHand == false && SomeonePostedBlindsOutOfQueue == false &&
                MaxFishVpip.Overlaps(valid.MaxFishVpip) &&
                (PreflopRange == null || PreflopRange.IsEmpty) &&
                DatePlayedHourLeft == 0 && DatePlayedHourRight == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Field-by-field comparison; PreflopRange goes through static object.Equals, so two null
        /// ranges count as equal.
        /// </summary>
        public bool Equals(ReportHandDataFilter other)
        {
            if (Room == other.Room &&
                IsInPositionFlop == other.IsInPositionFlop &&
                IsOutOfPositionFlop == other.IsOutOfPositionFlop &&
                PositionsOfFirstRaiser == other.PositionsOfFirstRaiser &&
                PlayerPositions == other.PlayerPositions &&
                FishCount.Equals(other.FishCount) &&
                BbAmount.Equals(other.BbAmount) &&
                IsZoom == other.IsZoom &&
                IsCap== other.IsCap &&
                IsRegularTable == other.IsRegularTable &&
                IsLimit == other.IsLimit && 
                IsPotLimit == other.IsPotLimit && 
                PlayersInHand.Equals(other.PlayersInHand) &&
                TableSize.Equals(other.TableSize) &&
                InitialStacksize.Equals(other.InitialStacksize) &&
                WentToShowdown == other.WentToShowdown &&
                DistanceToFish == other.DistanceToFish &&
                MaxFishVpip.Equals(other.MaxFishVpip) &&
                IsNoLimit == other.IsNoLimit && IsHoldem == other.IsHoldem && IsOmaha == other.IsOmaha &&
                WonHand == other.WonHand && SomeonePostedBlindsOutOfQueue == other.SomeonePostedBlindsOutOfQueue &&
                CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes) &&
                Equals(PreflopRange, other.PreflopRange) &&
                ActionFilter.Equals(other.ActionFilter) &&
                DatePlayedHourLeft == other.DatePlayedHourLeft &&
                DatePlayedHourRight == other.DatePlayedHourRight)
            {
                return true;
            }

            return false;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Only hands with exactly one fish are tested, and only when the distance is at most half
        /// the starting player count, rounded down. With 6 players, distances -3 to 3 qualify; with
        /// 5 players, -2 to 2. The player's position is shifted by that distance, and the hand
        /// passes when the shifted position shares a flag with the fish positions.
        /// </summary>
        private bool ContainsFishShifted(
            Positions playerPosition,
            Positions fishPositions,
            int inititalPlayersCount,
            int fishCount,
            bool hasStraddle)
        {
            if (fishPositions == Positions.None)
            {
                return false;
            }

            if (fishCount == 1)
            {
                if (Math.Abs(DistanceToFish.Value) <= inititalPlayersCount / 2)
                {
                    return
                        (fishPositions &
                         playerPosition.GetPositionShifted(DistanceToFish.Value, inititalPlayersCount, hasStraddle)) >
                        0;
                }
            }

            return false;
        }

        #endregion
    }
}
