using ProtoBuf;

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
        public string Name;

        [ProtoMember(3)]
        public int HudProfileId;

        [ProtoMember(4)]
        public int PopupProfileId;

        public override bool Equals(object obj) => obj is GameTypeOption other && other.Id == Id;

        public override int GetHashCode() => Id;
    }
}
