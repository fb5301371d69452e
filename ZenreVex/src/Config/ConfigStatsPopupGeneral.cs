using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    // How the popups of stat cells open.
    [ProtoContract]
    public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
    {
        static ConfigStatsPopupGeneral _i;

        public static ConfigStatsPopupGeneral I { get => _i ?? (_i = new ConfigStatsPopupGeneral().Load()); }

        // A cell's assigned popup opens on a click; hovering shows the stat's own popup.
        [ProtoMember(1)]
        public bool OpenAssignedPopupOnMouseClick;

        // A cell with an assigned popup shows no popup of its stat.
        [ProtoMember(2)]
        public bool HideDefaultPopupIfAssigned;

        [ProtoMember(3, IsRequired = true)]
        public int HudHoverDelayMs = 400;

        [ProtoMember(4, IsRequired = true)]
        public int PopupHoverDelayMs = 200;

        // How long the mouse rests on a cell before its popup opens.
        public static int HoverDelay(bool isHud)
        {
            return isHud ? I.HudHoverDelayMs : I.PopupHoverDelayMs;
        }
    }
}
