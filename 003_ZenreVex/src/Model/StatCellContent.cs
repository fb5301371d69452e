using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // A cell showing the value of a saved stat (EntityId), or a built-in one in a subtype.
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    [ProtoInclude(102, typeof(BlindsVsStealCellContent))]
    public class StatCellContent : ProtoObject, IHasIsDefault
    {
        [ProtoMember(1)]
        public int EntityId;

        // The popup profile or stat page a click on the cell opens; 0 for none.
        [ProtoMember(2)]
        public int AssignedPopupId;

        public virtual bool IsDefault()
        {
            return EntityId == 0;
        }
    }

    [ProtoContract]
    public class StatCellContent<T> : StatCellContent where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(T entity)
        {
            EntityId = entity.Id;
        }
    }
}
