using System;
using System.Collections.Generic;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
    // Frozen brushes by colour name or "#AARRGGBB" code.
    public class BrushCache
    {
        private readonly Dictionary<string, Brush> _brushes = new Dictionary<string, Brush>();

        public static BrushCache Default { get; } = new BrushCache();

        // A missing or unreadable colour (one being typed, say) gives no brush.
        public Brush GetBrush(string color)
        {
            if (string.IsNullOrEmpty(color))
                return null;
            if (!_brushes.TryGetValue(color, out var brush))
            {
                try
                {
                    brush = color.ToBrush();
                }
                catch (FormatException)
                {
                    brush = null;
                }
                _brushes[color] = brush;
            }
            return brush;
        }
    }
}
