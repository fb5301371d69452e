/*
 * Works out which edges of a selected table cell lie on the outline of the selection, so that
 * borders skip edges shared by two selected cells.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public static class StatsTableBorderHelper
    {
        // The edges of the cell on the outline of the selection, options.EdgeValue wide.
        public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IList<StatsTableCellViewModel> selection, BorderOptions options)
        {
            // Example: with cells (0,0) and (1,0) selected, the right-hand probe of (0,0) hits the
            // other selected cell, so that edge gets zero width.
            bool IsOutline(int column, int row) => !selection.Any(x => x != cell && x.Intersects(column, row));

            return ThicknessHelper.Create(
                IsOutline(cell.Column - 1, cell.Row),
                IsOutline(cell.Column, cell.Row - 1),
                IsOutline(cell.Column + cell.ColumnSpan, cell.Row),
                IsOutline(cell.Column, cell.Row + cell.RowSpan)).Multiply(options.EdgeValue);
        }
    }
}
