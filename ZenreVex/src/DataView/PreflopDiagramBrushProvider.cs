/*
 * Supplies the two brushes the preflop chart is drawn between: a flat dark background, and a
 * drawing of a 13 by 13 grid with each cell's hand name. Both are built once into static fields
 * and frozen, so every chart shares the same instances whatever size id is asked for.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    // The preflop chart is drawn over the background brush and under the foreground brush: the
    // grid lines and the hands' names. A drawing brush stretches with the chart, so one serves
    // every size.
    public static class PreflopDiagramBrushProvider
    {
        private const double CellEdge = 20;
        private static readonly Brush Background = CreateBackground();
        private static readonly Brush Foreground = CreateForeground();

        public static Brush GetBackgroundBrush(int sizeId)
        {
            return Background;
        }

        public static Brush GetForegroundBrush(int sizeId)
        {
            return Foreground;
        }

        private static Brush CreateBackground()
        {
            var brush = new SolidColorBrush(Color.FromRgb(0x25, 0x25, 0x26));
            brush.Freeze();
            return brush;
        }

        private static Brush CreateForeground()
        {
            var lines = new GeometryGroup();
            var labels = new GeometryGroup();
            // Each pass adds the vertical and the horizontal line at offset i, so lines lie at 0,
            // 20 and so on up to 240.
            for (var i = 0; i < 13; i++)
            {
                lines.Children.Add(new LineGeometry(new Point(i * CellEdge, 0), new Point(i * CellEdge, 13 * CellEdge)));
                lines.Children.Add(new LineGeometry(new Point(0, i * CellEdge), new Point(13 * CellEdge, i * CellEdge)));
                for (var j = 0; j < 13; j++)
                {
                    // Row i and column j name the cell. The label is placed 1 unit inside the
                    // cell's top-left corner, in small grey text.
                    var name = new FormattedText(PreflopDiagramHelper.GetCellName(i, j), CultureInfo.InvariantCulture,
                        FlowDirection.LeftToRight, FontProvider.ArialTypeface, 6, Brushes.Gray);
                    labels.Children.Add(name.BuildGeometry(new Point(j * CellEdge + 1, i * CellEdge + 1)));
                }
            }

            var drawing = new DrawingGroup();
            // Lines are drawn with a thin pen and no fill; labels are filled text outlines with no
            // pen.
            drawing.Children.Add(new GeometryDrawing(null, new Pen(Brushes.DimGray, 0.5), lines));
            drawing.Children.Add(new GeometryDrawing(Brushes.Gray, null, labels));
            // An absolute viewbox covering the full 260-unit grid maps the drawing onto whatever
            // area the brush fills.
            var brush = new DrawingBrush(drawing)
            {
                Viewbox = new Rect(0, 0, 13 * CellEdge, 13 * CellEdge),
                ViewboxUnits = BrushMappingMode.Absolute
            };
            // A frozen brush can't be changed and can be used from any thread, which suits one
            // shared static instance.
            brush.Freeze();
            return brush;
        }
    }
}
