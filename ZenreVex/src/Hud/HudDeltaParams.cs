/*
 * Key for one saved HUD panel offset, made of room, table size, profile, relative seat, panel name
 * and whether it is the replayer, serialized by protobuf member numbers. Equals and GetHashCode
 * use all six fields, so a replayer key never equals a live-table key. EqualsIgnoringIsReplayer
 * compares across the two.
 */
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    // The key of one saved HUD offset: equal keys share their offset and move together.
    [ProtoContract]
    public class HudDeltaParams
    {
        [ProtoMember(1)]
        public Rooms Room { get; set; }

        [ProtoMember(2)]
        public int TableSize { get; set; }

        [ProtoMember(3)]
        public int HudProfileId { get; set; }

        // Seat relative to the preferred seat; -1 for a table-wide panel.
        [ProtoMember(4)]
        public int SeatNmb { get; set; }

        // Which panel: "Menu", "ShowdownBoard", "ShowdownSeat", ...
        [ProtoMember(5)]
        public string ItemName { get; set; }

        [ProtoMember(6)]
        public bool IsReplayer { get; set; }

        /// <summary>
        /// Null gives false. Names are compared by ordinal string equality.
        /// </summary>
        public bool EqualsIgnoringIsReplayer(HudDeltaParams other)
        {
            return other != null && Room == other.Room && TableSize == other.TableSize && HudProfileId == other.HudProfileId
                   && SeatNmb == other.SeatNmb && ItemName == other.ItemName;
        }

        public override bool Equals(object obj)
        {
            return obj is HudDeltaParams other && EqualsIgnoringIsReplayer(other) && IsReplayer == other.IsReplayer;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each field is folded in by multiplying by 397 and XOR-ing. Unchecked lets the
                // product wrap instead of overflow-throwing. A null ItemName contributes 0.
                int hash = (int)Room;
                hash = hash * 397 ^ TableSize;
                hash = hash * 397 ^ HudProfileId;
                hash = hash * 397 ^ SeatNmb;
                hash = hash * 397 ^ (ItemName?.GetHashCode() ?? 0);
                return hash * 397 ^ IsReplayer.GetHashCode();
            }
        }
    }
}
