using Newtonsoft.Json;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A game-type preset and the HUD and popup profiles it shows.
    /// </summary>
    [ProtoContract]
    public class GameTypeOption
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int HudProfileId;

        [ProtoMember(4)]
        public int PopupProfileId;

        // The hands of the game type; by default any hand.
        [ProtoMember(5)]
        public GameType GameType = new GameType
        {
            PlayersInHandRange = new Range(2, 10),
            TableSizeRange = new Range(2, 10),
            BBAmountRange = new Range(0, double.PositiveInfinity)
        };

        [JsonIgnore]
        public PopupProfile PopupProfile => PopupProfileId.GetEntity<PopupProfile>();

        public override bool Equals(object obj) => obj is GameTypeOption other && other.Id == Id;

        public override int GetHashCode() => Id;
    }
}
