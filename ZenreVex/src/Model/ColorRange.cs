using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // The colour a stat value in Range is shown in.
    [ProtoContract]
    public class ColorRange
    {
        [ProtoMember(1)]
        public Range Range;

        [ProtoMember(2)]
        public string Color;
    }
}
