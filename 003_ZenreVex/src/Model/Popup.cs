using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Layout of a statistics popup: its tabs and their look.
    /// </summary>
    [ProtoContract]
    public class Popup
    {
        [ProtoMember(1)]
        public string Background;

        [ProtoMember(2)]
        public PopupTabsPlacement TabsPlacement;

        [ProtoMember(3)]
        public bool IsSmallerTabsSize;
    }

    public enum PopupTabsPlacement
    {
        Top,
        LeftTop,
        Bottom
    }
}
