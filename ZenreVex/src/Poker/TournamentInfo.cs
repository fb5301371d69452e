using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A tournament as its summary describes it; stored by TournamentInfoRepository. BuyIn is
    /// the buy-in with rake, null while unknown.
    /// </summary>
    [ProtoContract]
    public class TournamentInfo
    {
        [ProtoMember(1)]
        public long TournamentId;

        [ProtoMember(2)]
        public Rooms Room;

        [ProtoMember(3)]
        public double? BuyIn;

        [ProtoMember(4)]
        public double? Rake;

        [ProtoMember(5)]
        public Currencies Currency;

        [ProtoMember(6)]
        public bool? IsMtt;

        [ProtoMember(7)]
        public int TableSize;

        [ProtoMember(8)]
        public bool IsDoubleOrNothing;

        [ProtoMember(9)]
        public bool HasBounty;

        [ProtoMember(10)]
        public bool IsLimit;

        [ProtoMember(11)]
        public bool IsOmaha;

        [ProtoMember(12)]
        public string UniqueTournamentName;

        // The players who entered, and the starting stack in big blinds (null while unknown).
        [ProtoMember(13)]
        public int TotalPlayers;

        [ProtoMember(14)]
        public double? InitialStacksizeInBb;
    }
}
