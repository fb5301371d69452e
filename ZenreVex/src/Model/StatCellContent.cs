using System.Collections.Generic;
using System.Windows;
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

        // Null for the default font.
        [ProtoMember(3)]
        public FontOptions FontOptions;

        // The colours of the value by the value of this stat, or of the stat ColorRangesDependancyId.
        [ProtoMember(4)]
        public List<ColorRange> ColorRanges;

        [ProtoMember(5)]
        public int ColorRangesDependancyId;

        // The assigned popup opens instead of the stat's own popup.
        [ProtoMember(6)]
        public bool IsPopupAssigned;

        [ProtoMember(7)]
        public bool DoNotShowVsHeroStatInScopes;

        [ProtoMember(8)]
        public bool DoNotSubstituteByVsHeroStat;

        // Kept as numbers, as in StatsTableCell.
        [ProtoMember(9, IsRequired = true)]
        private int verticalAlignment = (int)VerticalAlignment.Center;

        [ProtoMember(10, IsRequired = true)]
        private int horizontalAlignment = (int)HorizontalAlignment.Center;

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)verticalAlignment; }
            set { verticalAlignment = (int)value; }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)horizontalAlignment; }
            set { horizontalAlignment = (int)value; }
        }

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
