using ProtoBuf;

namespace ZenreVex.Model
{
    // A mark shown on the players it is given to.
    [ProtoContract]
    public class Badge : MultiEntity
    {
    }

    [ProtoContract]
    public class BadgeCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int EntityId;

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            EntityId = badge.Id;
        }
    }
}
