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

        [ProtoMember(3)]
        public ProtoObject Content;

        [ProtoMember(4)]
        public DisplayOptions DisplayOptions;

        // Set by LockConfig: the editor does not show the cell's display options.
        [ProtoMember(5)]
        public bool IsDisplayOptionsHidden;

        public TextCellContent TextContent => Content as TextCellContent;
    }
}
