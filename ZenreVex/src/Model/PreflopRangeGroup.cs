using ProtoBuf;

namespace ZenreVex.Model
{
    // A named group of preflop hands, written as a list such as "AA, KK, AKs".
    [ProtoContract]
    public class PreflopRangeGroup
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string Hands { get; set; }
    }
}
