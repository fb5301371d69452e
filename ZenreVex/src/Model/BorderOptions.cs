using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // The colour and width of the edges drawn around a cell or an item.
    [ProtoContract]
    public class BorderOptions : IHasIsDefault
    {
        [ProtoMember(1)]
        public string BorderBrush;

        [ProtoMember(2)]
        public double EdgeValue = 1;

        public bool IsValid()
        {
            return EdgeValue >= 0;
        }

        public bool IsDefault()
        {
            return BorderBrush == null && EdgeValue == 1;
        }
    }
}
