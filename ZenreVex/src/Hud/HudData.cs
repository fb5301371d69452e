using System;
using System.Collections.Generic;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    public enum HandSources
    {
        Dynamic,
        AutoImport,
        Replayer
    }

    /// <summary>
    /// Everything one refresh of a table's HUD is built from.
    /// </summary>
    public class HudData
    {
        public TableHudManager TableHudManager { get; set; }

        public Hand Hand { get; set; }

        public HandSources HandSource { get; set; }

        public ShowdownHudInfo ShowdownHudInfo { get; set; }

        public List<string> PlayersInTableStatsMode { get; set; }

        // The window the HUD lies over; the replayer shows hands of other tables.
        public IntPtr TableHwnd => TableHudManager?.TableHwnd ?? Hand.TableHwnd;

        public ReplayerViewModel ReplayerViewModel { get; set; }

        // True when the data was built for the start of the hand rather than for its last action.
        public bool IsInitialHandState { get; set; }

        // The player whose seat the HUD is laid out around: the hero, or the replayer's chosen seat.
        public PlayerInHand PlayerOnPrefferedSeat { get; set; }

        public GameTypeOption GameTypeOption { get; set; }

        public HudProfile HudProfile { get; set; }

        public HudProfileProxy HudPopupProxy { get; set; }
    }
}
