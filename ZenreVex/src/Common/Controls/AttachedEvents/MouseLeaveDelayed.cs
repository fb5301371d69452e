using System.Threading.Tasks;
using System.Windows;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    // Raised on an element when the mouse has left it and not come back within DelayMs, so a
    // short trip over a gap between popups does not count as leaving.
    public static class MouseLeaveDelayed
    {
        public const int DelayMs = 300;

        public static readonly RoutedEvent MouseLeaveDelayedEvent = EventManager.RegisterRoutedEvent(
            "MouseLeaveDelayed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseLeaveDelayed));

        public static void AddMouseLeaveDelayedHandler(UIElement el, RoutedEventHandler handler)
        {
            el.AddHandler(MouseLeaveDelayedEvent, handler);
            el.MouseLeave += async (s, e) =>
            {
                await Task.Delay(DelayMs);
                if (!el.IsMouseOver)
                    el.RaiseEvent(new RoutedEventArgs(MouseLeaveDelayedEvent, el));
            };
        }
    }
}
