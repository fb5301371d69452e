/*
 * Value helpers for WPF points, rectangles and thicknesses. Each one returns a new struct and
 * leaves its input unchanged. They cover offsetting, rounding, default checks, strict overlap,
 * shrinking by a margin, growing upward and scaling.
 */
using System;
using System.Windows;

namespace Common
{
    public static class GeometryExtensions
    {
        public static Point Shift(this Point point, Point delta)
        {
            return new Point(point.X + delta.X, point.Y + delta.Y);
        }

        public static Point Shift(this Point point, double dx, double dy)
        {
            return new Point(point.X + dx, point.Y + dy);
        }

        public static Rect Shift(this Rect rect, double dx, double dy)
        {
            return new Rect(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        // Whole pixels; NaN (auto) sizes stay NaN.
        public static Rect Rounded(this Rect rect)
        {
            // Rect.Empty has infinite position and negative-infinite size, which the Rect
            // constructor would reject, so it is returned unchanged.
            if (rect.IsEmpty)
                return rect;

            return new Rect(Math.Round(rect.X), Math.Round(rect.Y), Math.Round(rect.Width), Math.Round(rect.Height));
        }

        public static bool IsDefault(this Rect rect)
        {
            // The default Rect is a zero-size rectangle at 0,0, which is not the same as
            // Rect.Empty.
            return rect == default(Rect);
        }

        public static bool IsDefault(this Thickness thickness)
        {
            return thickness == default(Thickness);
        }

        // Unlike Rect.IntersectsWith, rectangles that only touch at an edge do not overlay.
        public static bool OverlayedBy(this Rect rect, Rect other)
        {
            // Example: (0,0,10,10) and (10,0,5,5) fail the test 10 < 10, so they do not overlay.
            return rect.Left < other.Right && other.Left < rect.Right && rect.Top < other.Bottom && other.Top < rect.Bottom;
        }

        public static Rect SubsctractMargin(this Rect rect, Thickness margin)
        {
            // Sizes are clamped at zero because Rect rejects a negative width or height. Example:
            // a rectangle 10 wide with left and right margins of 6 gets width 0, starting at X+6.
            return new Rect(rect.X + margin.Left, rect.Y + margin.Top,
                Math.Max(0, rect.Width - margin.Left - margin.Right), Math.Max(0, rect.Height - margin.Top - margin.Bottom));
        }

        // Moves the top edge up by the amount, keeping the bottom edge; a negative amount cuts a
        // strip off the top.
        public static Rect ExtentTop(this Rect rect, double amount)
        {
            // Example: (0,20,50,30) with amount 5 gives (0,15,50,35). The height is clamped at
            // zero when a cut is larger than the rectangle.
            return new Rect(rect.X, rect.Y - amount, rect.Width, Math.Max(0, rect.Height + amount));
        }

        public static Thickness Multiply(this Thickness thickness, double factor)
        {
            return new Thickness(thickness.Left * factor, thickness.Top * factor, thickness.Right * factor, thickness.Bottom * factor);
        }
    }
}
