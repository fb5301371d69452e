using System.Windows;
using Microsoft.Practices.Prism.Events;
using ZenreVex.DataView;

namespace ZenreVex.Hud.Controls.StatPageItems
{
    public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
    {
    }

    public class StatPageItemMovedInHudEventArgs
    {
        public StatPageItemViewLogical StatPageItemViewLogical { get; set; }

        public Point Delta { get; set; }
    }

    // A stat-page panel of the HUD; its views come with the HUD profile's stat pages.
    public abstract class StatPageItemViewLogical : FrameworkElementLogical
    {
        public HudDeltaParams HudDeltaParams { get; set; }
    }
}
