using ZenreVex.Hud;

namespace ZenreVex.DataView
{
    // Where and how statistics are shown: in a table's HUD, a popup or a report.
    public class StatisticsViewContext
    {
        public bool IsHud { get; set; }

        // The HUD's table; null outside a HUD.
        public TableHudManager TableHudManager { get; set; }
    }
}
