using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public static class HitTestHelper
    {
        // The element of the program's windows under the cursor, topmost windows first and of those
        // the latest opened (a popup above the HUD it opened from); null when the cursor is over
        // none of them.
        public static UIElement GetElementUnderMouse()
        {
            var screenPoint = MouseHelper.GetMousePositionOnScreen();
            foreach (var window in Application.Current.Windows.OfType<Window>().Reverse().Where(x => x.IsVisible).OrderByDescending(x => x.Topmost))
            {
                if (PresentationSource.FromVisual(window) == null)
                    continue;
                var point = window.PointFromScreen(screenPoint);
                if (point.X < 0 || point.Y < 0 || point.X > window.ActualWidth || point.Y > window.ActualHeight)
                    continue;
                if (VisualTreeHelper.HitTest(window, point)?.VisualHit is DependencyObject hit)
                    return hit as UIElement ?? hit.FindParentUIElement();
            }
            return null;
        }

        private static UIElement FindParentUIElement(this DependencyObject obj)
        {
            for (var parent = VisualTreeHelper.GetParent(obj); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is UIElement element)
                    return element;
            }
            return null;
        }
    }

    // A view that draws its parts itself tells which part lies at a point.
    public interface IDrawnElementsHitTester
    {
        object GetHitedDrawnElement(Point point);
    }
}
