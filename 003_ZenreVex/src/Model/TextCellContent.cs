using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    [ProtoInclude(100, typeof(CashWinRateCellContent))]
    public class TextCellContent : ProtoObject, IHasIsDefault
    {
        [ProtoMember(1)]
        public string Text;

        // The popup profile or stat page a click on the cell opens; 0 for none.
        [ProtoMember(2)]
        public int AssignedPopupId;

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }

        public virtual bool IsDefault()
        {
            return string.IsNullOrEmpty(Text) && AssignedPopupId == 0;
        }
    }
}
