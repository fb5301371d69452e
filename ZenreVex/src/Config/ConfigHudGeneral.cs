using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        static ConfigHudGeneral _i;

        public static ConfigHudGeneral I { get => _i ?? (_i = new ConfigHudGeneral().Load()); }

        // No stat popups open from any HUD.
        [ProtoMember(1)]
        public bool DisablePopups { get; set; }

        // HUD panels can't be dragged.
        [ProtoMember(2)]
        public bool IsHudLocked { get; set; }

        // A folded player's stats are hidden until the next hand.
        [ProtoMember(3)]
        public bool HideHudIfFolded { get; set; }

        // The HUD refreshes on the hero's actions only, not on every action of the hand.
        [ProtoMember(4)]
        public bool UpdateHudOnlyOnHerosAction { get; set; }

        // Tables of hands converted from another room's format are searched by title alone,
        // whatever their window class.
        [ProtoMember(5)]
        public bool EnableHudBasedOnConvertedHh { get; set; }
    }
}
