using System.Windows.Media;

namespace Common
{
    public static class BrushExtensions
    {
        // Any colour text WPF reads ("#2C2C2C", "#50FFFFFF", "white"); null for no colour.
        public static Brush ToBrush(this string color)
        {
            return color.ToBrush(1d);
        }

        public static Brush ToBrush(this string color, double opacity)
        {
            if (string.IsNullOrWhiteSpace(color))
                return null;

            var brush = (Brush)new BrushConverter().ConvertFromString(color);
            brush.Opacity = opacity;
            brush.Freeze();
            return brush;
        }
    }
}
