/*
 * Draws the filled cells of a preflop chart at a fixed cell size, taking brushes by name from a
 * shared cache. Each cell is placed by its row and column. Which counts it shows depends on
 * whether it is a double cell and on the raise choice.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    // Draws the cells of a preflop chart: each in its range's colour with its hands count; a
    // double cell shows raises in its upper half and calls in its lower half.
    public class PreflopDiagramDataRendered : FrameworkElement
    {
        private readonly List<PreflopDiagramCellRenderData> _cells;
        private readonly double _cellEdge;
        private readonly BrushCache _brushCache;

        public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellEdge, BrushCache brushCache, PreflopDiagramSize size)
        {
            _cells = cells;
            _cellEdge = cellEdge;
            _brushCache = brushCache;
            // The element's size comes from the chart size, not from the cells, so the chart keeps
            // its full edge even when only a few cells are given.
            Width = size.Edge;
            Height = size.Edge;
        }

        protected override void OnRender(DrawingContext dc)
        {
            foreach (var cell in _cells)
            {
                // Row and column are scaled by the cell edge; for example, row 2, column 3 with an
                // edge of 20 starts at (60, 40).
                var rect = new Rect(cell.Column * _cellEdge, cell.Row * _cellEdge, _cellEdge, _cellEdge);
                // A double cell draws both halves. Otherwise a filter's raise flag decides, when
                // it is set; only without one does the cell's own raise-only flag decide, and if
                // that is false the calls are drawn.
                if (cell.IsDoubleCell)
                {
                    var half = rect.Height / 2;
                    DrawPart(dc, new Rect(rect.X, rect.Y, rect.Width, half), cell.RaiseHands.Count, cell.RaiseColor,
                        cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
                    DrawPart(dc, new Rect(rect.X, rect.Y + half, rect.Width, half), cell.CallHands.Count, cell.CallColor,
                        cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
                }
                else if (cell.IsRaiseFilter ?? cell.IsRaiseOnlyCell)
                {
                    DrawPart(dc, rect, cell.RaiseHands.Count, cell.RaiseColor, cell.RaiseHandsCountString, cell.RaiseHandsCountBrush, cell.RaiseHandsCountFontSize);
                }
                else
                {
                    DrawPart(dc, rect, cell.CallHands.Count, cell.CallColor, cell.CallHandsCountString, cell.CallHandsCountBrush, cell.CallHandsCountFontSize);
                }
            }
        }

        private void DrawPart(DrawingContext dc, Rect rect, int handsCount, string color, string countText, string countBrush, double fontSize)
        {
            // A part with no hands draws nothing, so the background shows through, and a double
            // cell may show only one half.
            if (handsCount == 0)
                return;
            dc.DrawRectangle(_brushCache.GetBrush(color), null, rect);
            var text = new FormattedText(countText, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, FontProvider.ArialTypeface, fontSize, _brushCache.GetBrush(countBrush));
            // The count sits in the bottom-right corner, 1 unit in from the right edge.
            dc.DrawText(text, new Point(rect.Right - text.Width - 1, rect.Bottom - text.Height));
        }
    }
}
