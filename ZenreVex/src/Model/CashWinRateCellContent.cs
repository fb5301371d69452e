/*
 * Text cell content for cash win rate that never reports itself as default.
 */
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class CashWinRateCellContent : TextCellContent
    {
        public override bool IsDefault()
        {
            return false;
        }
    }
}
