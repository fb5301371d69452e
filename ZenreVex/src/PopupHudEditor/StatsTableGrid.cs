/*
 * A Panel that places each child as a table cell at its Column and Row, across its ColumnSpan and
 * RowSpan. Measure and arrange both rebuild the column widths and row heights from the children's
 * desired sizes. Arrange also reports the total size to an IActualSizeObserver data context. A
 * left click asks the StatsTableViewModel to select the clicked cell, passing whether Ctrl is
 * held.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    // Lays out the cells of a table (the items of an ItemsControl over StatsTableViewModel.Cells):
    // a column is as wide as its widest cell of one column, a spanning cell widens the last
    // column it covers when the columns are too narrow for it; rows alike. A click selects.
    public class StatsTableGrid : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            var (widths, heights) = GetSizes();
            return new Size(widths.Sum(), heights.Sum());
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var (widths, heights) = GetSizes();
            foreach (FrameworkElement child in InternalChildren)
            {
                if (child.DataContext is StatsTableCellViewModel cell)
                {
                    // A cell's offset is the sum of the columns and rows before it, and its size
                    // is the sum of those it spans.
                    child.Arrange(new Rect(
                        widths.Take(cell.Column).Sum(),
                        heights.Take(cell.Row).Sum(),
                        widths.Skip(cell.Column).Take(cell.ColumnSpan).Sum(),
                        heights.Skip(cell.Row).Take(cell.RowSpan).Sum()));
                }
            }

            var size = new Size(widths.Sum(), heights.Sum());
            if (DataContext is IActualSizeObserver observer)
            {
                observer.ActualWidth = size.Width;
                observer.ActualHeight = size.Height;
            }
            return size;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var child = InternalChildren.OfType<FrameworkElement>().FirstOrDefault(x => x.IsMouseOver);
            if (child?.DataContext is StatsTableCellViewModel cell && DataContext is StatsTableViewModel table)
                table.SelectCell(cell, Keyboard.Modifiers.HasFlag(ModifierKeys.Control));
        }

        private (double[] Widths, double[] Heights) GetSizes()
        {
            // Sorting by span lets single cells set the sizes first, so spanning cells add only
            // what is still missing.
            var cells = InternalChildren.OfType<FrameworkElement>()
                                        .Select(x => (Cell: x.DataContext as StatsTableCellViewModel, x.DesiredSize))
                                        .Where(x => x.Cell != null)
                                        .OrderBy(x => x.Cell.ColumnSpan + x.Cell.RowSpan)
                                        .ToList();
            var widths = new double[cells.Select(x => x.Cell.Column + x.Cell.ColumnSpan).DefaultIfEmpty(0).Max()];
            var heights = new double[cells.Select(x => x.Cell.Row + x.Cell.RowSpan).DefaultIfEmpty(0).Max()];
            foreach (var (cell, size) in cells)
            {
                int lastColumn = cell.Column + cell.ColumnSpan - 1;
                // Example: if columns 0 and 1 are 30 and 40 wide, a 100-wide cell spanning both
                // adds 30 to column 1, making it 70; a cell that already fits adds nothing.
                widths[lastColumn] += Math.Max(0, size.Width - widths.Skip(cell.Column).Take(cell.ColumnSpan).Sum());
                int lastRow = cell.Row + cell.RowSpan - 1;
                heights[lastRow] += Math.Max(0, size.Height - heights.Skip(cell.Row).Take(cell.RowSpan).Sum());
            }
            return (widths, heights);
        }
    }
}
