/*
 * The text shown in a stats table cell, with its click popup, font, alignment and colour ranges,
 * stored as a protobuf message that CashWinRateCellContent serializes as a subtype of under tag
 * 100. Alignments are kept as ints behind enum properties. IsDefault reports a cell with no text
 * and no popup.
 */
using System.Collections.Generic;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Tag 100 shares the field number space with the member numbers 1 to 8 below, so the two must
    /// not collide.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(CashWinRateCellContent))]
    public class TextCellContent : ProtoObject, IHasIsDefault
    {
        [ProtoMember(1)]
        public string Text;

        // The popup profile or stat page a click on the cell opens; 0 for none.
        [ProtoMember(2)]
        public int AssignedPopupId;

        /// <summary>
        /// The font comes from the template when one is set, otherwise from the custom value.
        /// </summary>
        [ProtoMember(3)]
        public Templatable<FontOptions> TemplatableFontOptions;

        // Kept as numbers, as in StatsTableCell.
        [ProtoMember(4, IsRequired = true)]
        private int horizontalAlignment = (int)HorizontalAlignment.Center;

        [ProtoMember(5, IsRequired = true)]
        private int verticalAlignment = (int)VerticalAlignment.Center;

        [ProtoMember(6)]
        public bool IsPopupAssigned;

        // The colours of the text by the value of the filter ColorRangesDependancyId.
        [ProtoMember(7)]
        public List<ColorRange> ColorRanges;

        [ProtoMember(8)]
        public int ColorRangesDependancyId;

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)horizontalAlignment; }
            set { horizontalAlignment = (int)value; }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)verticalAlignment; }
            set { verticalAlignment = (int)value; }
        }

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Virtual so a subtype can add its own fields to the check: text "" with popup 0 is
        /// default, while text "A" is not.
        /// </summary>
        public virtual bool IsDefault()
        {
            return string.IsNullOrEmpty(Text) && AssignedPopupId == 0;
        }
    }
}
