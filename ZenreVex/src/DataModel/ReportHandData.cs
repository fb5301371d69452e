/*
 * Flattens one processed hand into a compact protobuf row for the reports, seen from one player.
 * FromHand derives every field once from the Hand, so report filters can test plain fields and bit
 * masks without the hand itself: positions, flop position, fish, action bits and amounts.
 * ActionBit defines the bit layout of HeroActions and is the key filters use to read it.
 */
using System;
using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    // One hand of the hero as the reports read it, built by the import from the processed hand
    // and kept with his statistics. The big blind and the stack are in cents and AmountWon in
    // money (all in chips in tournaments).
    [ProtoContract]
    public class ReportHandData
    {
        [ProtoMember(1)] public DateTime Date;
        [ProtoMember(2)] public Rooms Room;
        [ProtoMember(3)] public bool IsTourney;
        [ProtoMember(4)] public long TournamentId;
        [ProtoMember(5)] public Currencies Currency;
        [ProtoMember(6)] public bool IsLimit;
        [ProtoMember(7)] public bool IsPotLimit;
        [ProtoMember(8)] public bool IsOmaha;
        [ProtoMember(9)] public bool IsZoom;
        [ProtoMember(10)] public bool IsCap;
        [ProtoMember(11)] public bool IsRegularTable;
        [ProtoMember(12)] public int TableSize;
        [ProtoMember(13)] public int InitialPlayersCount;
        [ProtoMember(14)] public int BBAmount;
        [ProtoMember(15)] public double InitialStackSize;
        [ProtoMember(16)] public Positions Position;
        [ProtoMember(17)] public Positions? PositionOfFirstRaiser;
        [ProtoMember(18)] public bool IsInPositionFlop;
        [ProtoMember(19)] public bool IsOutOfPositionFlop;
        [ProtoMember(20)] public int FishCount;
        [ProtoMember(21)] public Positions FishPositions;
        [ProtoMember(22)] public double MaxFishVpip;
        [ProtoMember(23)] public bool HasStraddle;
        [ProtoMember(24)] public bool WentToSd;
        [ProtoMember(25)] public bool WonHand;
        [ProtoMember(26)] public bool SomeonePostedBlindsOutOfQueue;
        [ProtoMember(27)] public int? HoleCardsCellNmb;
        [ProtoMember(28)] public int HeroActions;
        [ProtoMember(29)] public double AmountWon;

        /// <summary>
        /// BBAmount holds hundredths, so 25 gives 0.25.
        /// </summary>
        public double BbAmountInDollarsOrChips => BBAmount / 100.0;

        // One bit for each kind of action the player made on each street (HeroActions).
        public static int ActionBit(Streets street, ActionTypes type)
        {
            // Each street takes a block of 5 bits counted from Preflop, and the action type picks
            // the bit within it. For the street after Preflop and a type of value 2, the shift is
            // 5 + 2 = 7, which is bit 128. Types need values below 5 to stay inside their street's
            // block.
            return 1 << (((int)street - (int)Streets.Preflop) * 5 + (int)type);
        }

        // The row of the given player; fish are the opponents the fish test names, with their
        // VPIP in percent.
        public static ReportHandData FromHand(Hand hand, PlayerInHand player, Func<PlayerInHand, double?> fishVpip)
        {
            // Sitting-out players are left out of the player count, the position test and the
            // fish.
            var dealtIn = hand.Players.Where(x => !x.IsSittingOut).ToList();
            // A null from fishVpip marks a player as no fish. The player himself is never tested.
            var fish = dealtIn.Where(x => x != player).Select(x => new { x.Position, Vpip = fishVpip(x) }).Where(x => x.Vpip.HasValue).ToList();
            var actions = hand.GetAllActions().ToList();
            var firstRaise = actions.FirstOrDefault(x => x.Street == Streets.Preflop && x.Type == ActionTypes.Raise);
            // Everyone with at least one flop action, each counted once.
            var flopPlayers = actions.Where(x => x.Street == Streets.Flop).Select(x => hand.FindPlayer(x.Nickname)).Distinct().ToList();
            // Seeing a flop requires the player to act on it and at least one other player to act
            // on it too.
            bool sawFlop = flopPlayers.Contains(player) && flopPlayers.Count > 1;
            // He is in position when no other flop player is in position on him. Without a flop
            // seen, both position flags are false.
            bool isInPositionFlop = sawFlop && flopPlayers.All(x => x == player || !x.Position.IsInPosition(player.Position, dealtIn.Count, hand.HasStraddle));
            // Cash hands get TournamentId 0 and USD. BBAmount is rounded to whole hundredths (0.25
            // gives 25), while the stack is only scaled. MaxFishVpip is 0 when there are no fish,
            // and the hole-cards cell is null for Omaha or unknown cards.
            return new ReportHandData
            {
                Date = hand.DatePlayed,
                Room = hand.Room,
                IsTourney = hand.IsTourney,
                TournamentId = hand.TournamentInfo?.TournamentId ?? 0,
                Currency = hand.TournamentInfo?.Currency ?? Currencies.USD,
                IsLimit = hand.IsLimit,
                IsPotLimit = hand.IsPotLimit,
                IsOmaha = hand.IsOmaha,
                IsZoom = hand.IsZoom,
                IsCap = hand.IsCap,
                IsRegularTable = !hand.IsZoom && !hand.IsAnonimousTable,
                TableSize = hand.TableSize,
                InitialPlayersCount = dealtIn.Count,
                BBAmount = (int)Math.Round(hand.BBAmount * 100),
                InitialStackSize = player.InitialStacksize * 100,
                Position = player.Position,
                PositionOfFirstRaiser = firstRaise == null ? (Positions?)null : hand.FindPlayer(firstRaise.Nickname).Position,
                IsInPositionFlop = isInPositionFlop,
                IsOutOfPositionFlop = sawFlop && !isInPositionFlop,
                FishCount = fish.Count,
                FishPositions = fish.Aggregate(Positions.None, (positions, x) => positions | x.Position),
                MaxFishVpip = fish.Select(x => x.Vpip.Value).DefaultIfEmpty(0).Max(),
                HasStraddle = hand.HasStraddle,
                WentToSd = player.WentToSd,
                WonHand = player.IsWinner,
                SomeonePostedBlindsOutOfQueue = hand.Players.Any(x => x.PostedSmallBlindOutOfQueue || x.PostedBigBlindOutOfQueue),
                HoleCardsCellNmb = hand.IsOmaha || player.PocketCards == null ? (int?)null : PreflopDiagramDataMemoryLight.GetCellNmb(player.PocketCards),
                HeroActions = actions.Where(x => x.Nickname == player.Nickname).Aggregate(0, (bits, x) => bits | ActionBit(x.Street, x.Type)),
                AmountWon = player.AmountWonInHand
            };
        }
    }
}
