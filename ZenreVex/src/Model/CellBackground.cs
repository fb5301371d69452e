using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // The fill of a table cell; a colour string such as "#FF202020".
    [ProtoContract]
    public class CellBackground : IHasIsDefault
    {
        [ProtoMember(1)]
        public string Background;

        public static CellBackground Default => new CellBackground { Background = "Transparent" };

        public bool IsDefault()
        {
            return Background == null || Background == Default.Background;
        }
    }
}
