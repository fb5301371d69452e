using System;
using System.Windows;

namespace ZenreVex.Common
{
    public static class WindowPositionHelper
    {
        // The window opens with its top left corner at the mouse position taken now plus (dx, dy),
        // moved back inside the working area where it would stick out.
        public static void SetToOpenNearMouseToFitMonitor(Window window, int dx, int dy)
        {
            var cursor = MouseHelper.GetMousePositionOnScreen();
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Loaded += (s, e) =>
            {
                var source = PresentationSource.FromVisual(window);
                var mouse = source?.CompositionTarget?.TransformFromDevice.Transform(cursor) ?? cursor;
                var area = SystemParameters.WorkArea;
                window.Left = Math.Max(area.Left, Math.Min(mouse.X + dx, area.Right - window.ActualWidth));
                window.Top = Math.Max(area.Top, Math.Min(mouse.Y + dy, area.Bottom - window.ActualHeight));
            };
        }
    }
}
