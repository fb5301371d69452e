using System.Windows;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Hud.Controls;

namespace ZenreVex.Hud
{
    // Published when a HUD panel is dragged; Delta is relative to the table's prescaled client
    // area, so panels with equal HudDeltaParams on other tables move by the same share.
    public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
    {
    }

    public class HudMenuMovedEventArgs
    {
        public HudMenuLogical HudMenuLogical { get; set; }

        public Point Delta { get; set; }
    }

    public class ShowdownSeatViewMoved : CompositePresentationEvent<ShowdownSeatViewMovedEventArgs>
    {
    }

    public class ShowdownSeatViewMovedEventArgs
    {
        public Point Delta { get; set; }

        public ShowdownHudSeatViewLogical ViewLogical { get; set; }
    }

    public class ShowdownBoardViewMoved : CompositePresentationEvent<ShowdownBoardViewMovedEventArgs>
    {
    }

    public class ShowdownBoardViewMovedEventArgs
    {
        public Point Delta { get; set; }

        public ShowdownHudBoardViewLogical ViewLogical { get; set; }
    }
}
