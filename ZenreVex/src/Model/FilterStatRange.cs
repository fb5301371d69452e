using System.Globalization;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // A step's condition on the acting player's own statistics: the value of the stat of filter
    // FilterId lies in Range.
    [ProtoContract]
    public class FilterStatRange
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public Range Range = Range.ZeroToInfInstance;

        public string GetDescription()
        {
            return FilterId.GetEntity<Filter>()?.Name + ": " + Range.Left.ToString(CultureInfo.InvariantCulture) + " - "
                   + Range.Right.ToString(CultureInfo.InvariantCulture);
        }
    }
}
