/*
 * Draws a postflop diagram as a WPF border. Each cell of the logical view becomes a rectangle
 * whose size and position come from its relative width, height and start point against the
 * rendered size. A cell can also carry its hands count or percent, centred horizontally. An
 * optional bold "weak" percent label is drawn at the left. Hit testing maps a point back to a cell
 * from the same relative start and width values, so drawing and hit testing stay aligned.
 */
using ZenreVex.Config;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Common;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    public class PostflopDiagramViewRendered : System.Windows.Controls.Border, Common.IDrawnElementsHitTester
    {
        private readonly PostflopDiagramViewLogical PostflopDiagramView;
        private readonly BrushCache brushCache = new BrushCache();

        public PostflopDiagramViewRendered(PostflopDiagramViewLogical postflopDiagramView)
        {
            PostflopDiagramView = postflopDiagramView;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected override void OnRender(DrawingContext dc)
        {
            foreach (var data in this.PostflopDiagramView.Cells)
            {
                double height, x, y;
                int width, number;

                // Position and width are truncated to whole pixels and one pixel is added to the
                // width. For a 101-pixel width, start 0.5 and relative width 0.25, x = 50 and
                // width = 25 + 1 = 26.
                width = (int) (this.RenderSize.Width*data.RelativeWidth) + 1;
                height = (this.RenderSize.Height*data.RelativeHeight);
                x = (int) (this.RenderSize.Width*data.RelativeStartPointX);
                // Cells are bottom-aligned: this y puts each rectangle's bottom edge at the
                // element's bottom.
                y = this.RenderSize.Height*(1 - data.RelativeHeight);

                Rect rect = new Rect(x, y, width, height);
                dc.DrawRectangle(this.brushCache.GetBrush(data.Background), null, rect);
                if (data.ShowHandsCount || data.ShowPercents)
                {
                    // When both flags are set, the hands count is shown rather than the percent.
                    number = data.ShowHandsCount ? data.HandsCount : data.Percents;

                    var text = NewFormatedText(number.ToString(CultureInfo.InvariantCulture),
                        data.HandsCountFontSize, data.HandsCountForeground);
                    
                    // The label is skipped unless it fits strictly inside the cell's width.
                    if (text.Width < width)
                    {
                        // Vertical cells put the text at the element's bottom edge. Other cells
                        // centre it within a band of the cell's height measured from the element's
                        // top, not from y.
                        dc.DrawText(text,
                            new Point(x + ((width - text.Width) / 2d),
                                data.IsVertical
                                    ? this.RenderSize.Height - text.Height
                                    : (height - text.Height) / 2d));
                    }
                }
            }

            if (PostflopDiagramView.ShowWeakHandsPercent)
            {
                var text = NewFormatedText(
                    $"{PostflopDiagramView.WeakHandsPercent.ToString(CultureInfo.InvariantCulture)} weak",
                    ConfigPostflopDiagram.I.WeakHandsPercentFontSize, "Black", FontProvider.ArialTypefaceBold);
                dc.DrawText(text,
                    new Point(8,
                        (this.RenderSize.Height - text.Height) / 2d));
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private FormattedText NewFormatedText(string text, double fontSize, string foregroundBrushName, Typeface typeface = null)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                            typeface ?? FontProvider.ArialTypeface, fontSize,
                            brushCache.GetBrush(foregroundBrushName));
        }

        public object GetHitedDrawnElement(Point point)
        {
            // Only X is tested, against ActualWidth. The lower bound is exclusive and the upper
            // inclusive, so a point on a shared edge belongs to the left cell. The first match
            // wins, and null comes back when no cell matches.
            return PostflopDiagramView.Cells.FirstOrDefault(x => x.RelativeStartPointX * ActualWidth < point.X &&
                                                                  point.X <= (x.RelativeWidth + x.RelativeStartPointX) * ActualWidth);
        }
    }
}
