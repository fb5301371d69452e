using System.Runtime.InteropServices;
using System.Windows;

namespace ZenreVex.Common
{
    public static class MouseHelper
    {
        // The cursor in screen pixels, as Visual.PointFromScreen takes it.
        public static Point GetMousePositionOnScreen()
        {
            GetCursorPos(out var point);
            return new Point(point.X, point.Y);
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);
    }
}
