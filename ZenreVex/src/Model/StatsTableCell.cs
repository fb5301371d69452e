/*
 * A popup table cell holding its grid position, spans, content, display conditions and look, all
 * stored by protobuf. The alignments are stored as ints behind enum properties.
 */
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class StatsTableCell
    {
        [ProtoMember(1)]
        public int Column;

        [ProtoMember(2)]
        public int Row;

        /// <summary>
        /// This can hold any ProtoObject; TextContent gives it only when it is a TextCellContent
        /// and gives null otherwise.
        /// </summary>
        [ProtoMember(3)]
        public ProtoObject Content;

        /// <summary>
        /// This has no initializer, so it is null until set or loaded.
        /// </summary>
        [ProtoMember(4)]
        public DisplayOptions DisplayOptions;

        // Set by LockConfig: the editor does not show the cell's display options.
        [ProtoMember(5)]
        public bool IsDisplayOptionsHidden;

        public TextCellContent TextContent => Content as TextCellContent;

        /// <summary>
        /// Both spans start at 1, so a new cell covers one column and one row.
        /// </summary>
        [ProtoMember(6)]
        public int ColumnSpan = 1;

        [ProtoMember(7)]
        public int RowSpan = 1;

        [ProtoMember(8)]
        public Templatable<CellBackground> Background;

        [ProtoMember(9)]
        public Templatable<BorderOptions> Border;

        [ProtoMember(10)]
        public SerializableThickness BorderThickness;

        [ProtoMember(11)]
        public SerializableThickness Padding;

        [ProtoMember(12)]
        public bool ShowOnlyOnHero;

        // The alignments are kept as numbers, so the class loads where WPF is missing (the tests).
        [ProtoMember(13, IsRequired = true)]
        private int verticalAlignment = (int)VerticalAlignment.Center;

        /// <summary>
        /// IsRequired makes protobuf write 0 as well, so a stored Top or Left, both 0, is not
        /// replaced by Center on load.
        /// </summary>
        [ProtoMember(14, IsRequired = true)]
        private int horizontalAlignment = (int)HorizontalAlignment.Center;

        /// <summary>
        /// The casts do no range check, so a stored int outside the enum comes back as an undefined
        /// enum value.
        /// </summary>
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
    }
}
