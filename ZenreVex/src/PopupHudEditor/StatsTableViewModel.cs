/*
 * Keeps a stats table editor's cell selection, focus, alignment dialog, layout geometry and
 * postflop-diagram drops in step. Cell selection and focus handlers update SelectedCells, and each
 * change to that collection refreshes IsSelectionEmpty and the display-options marker. Column
 * widths and row heights come from the cells' actual sizes and are summed into cell, column and
 * row bounds, which are used to hit-test a rectangle against the grid. OnDragOver remembers the
 * cells it highlighted in _highlightedCells, and Receive clears those highlights after growing the
 * table, merging the target cells and placing the diagram, all inside one undo transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
	{
		#region Methods

		/// <summary>
		/// Takes the smallest Row, then the largest Column among cells in that row; for cells at
		/// (row 1, col 0), (row 1, col 3) and (row 2, col 5) it returns the row 1, col 3 cell. Min
		/// throws on an empty list, so callers must pass at least one cell.
		/// </summary>
		public static StatsTableCellViewModel GetTopRightCell(IList<StatsTableCellViewModel> cells)
		{
			int top = cells.Min(c => c.Row);
			return cells.Where(c => c.Row == top).WithMaxValue(c => c.Column);
		}

		/// <summary>
		/// Показывает маркер displayOptions на верхней правой выделенной ячейке,
		/// если у всех выделенных ячеек одинаковые недефолтные опции.
		/// </summary>
		public void UpdateDisplayOptionsMarkerOnSelection()
		{
			// The lower bound also protects the SelectedCells[0] access and the GetTopRightCell
			// call below.
			if (SelectedCells.Count < 1 || SelectedCells.Count >= 100)
			{
				return;
			}

			// Every selected cell is reset before the decision, even when no marker ends up shown.
			ResetCells(SelectedCells);

			var firstOptions = SelectedCells[0].DisplayOptions.GetModel();

			if (firstOptions.IsDefault()) return;

			// The marker appears only when every selected cell's options equal the first cell's
			// non-default options.
			var showIndicator = !SelectedCells.Any(optionsCell => !firstOptions.Equals(optionsCell.DisplayOptions.GetModel()));

			if (showIndicator)
				GetTopRightCell(SelectedCells).IsDisplayOptionsMarkerShown = true;
		}

	    /// <summary>
	    /// Each side of a selected diagram cell gets thickness 1 unless the neighbour on that side
	    /// is also a selected diagram cell. With (row 0, col 0) and (row 0, col 1) selected, the
	    /// first gets right 0 and the second gets left 0, so only the outer outline of the group is
	    /// drawn.
	    /// </summary>
	    public void UpdateSelectionBorders()
	    {
	        // Build grid of cells states first
	        var cellsMap = new bool[ColumnsCount][];

	        for (int col = 0; col < ColumnsCount; col++)
	            cellsMap[col] = new bool[RowsCount];

	        foreach (var cell in SelectedCells.Where(c => c.IsPostflopDiagramCellType))
	        {
                // The map is indexed [column][row], matching how it was allocated.
                cellsMap[cell.Column][cell.Row] = true;           
	        }

	        // Now update selection borders accordingly
	        foreach (var cell in SelectedCells.Where(c => c.IsPostflopDiagramCellType))
	        {
	            int row = cell.Row;
	            int column = cell.Column;

	            // Check left cell
	            double thicknessLeft = 1;
	            // The edge checks come first so the neighbour lookups never index outside the map.
	            if (column != 0 && cellsMap[column - 1][row])
	                thicknessLeft = 0;

	            // Check top cell
	            double thicknessTop = 1;
	            if (row != 0 && cellsMap[column][row - 1])
	                thicknessTop = 0;

	            // Check right cell
	            double thicknessRight = 1;
	            if (column != ColumnsCount - 1 && cellsMap[column + 1][row])
	                thicknessRight = 0;

	            // Check bottom cell
	            double thicknessBottom = 1;
	            if (row != RowsCount - 1 && cellsMap[column][row + 1])
	                thicknessBottom = 0;

	            cell.SelectionBorderThickness = new Thickness(thicknessLeft, thicknessTop, thicknessRight, thicknessBottom);
	        }  
	    }

		/// <summary>
		/// Only cells whose Column equals the given column are considered. The first span-1 cell's
		/// width wins at once; otherwise the cell with the smallest ColumnSpan wins, and the first
		/// one on ties. With spans 3 (width 90) and 2 (width 60) the result is 60. It is 0 when no
		/// cell starts in the column.
		/// </summary>
		public double GetColumnActualWidth(int column)
		{
			int minColumnSpan = int.MaxValue;
			double width = 0;

			// Even hidden cells are taken into account
			foreach (var cell in Cells.Where(c => c.Column == column))
			{
				// the most probably case
				if (cell.ColumnSpan == 1)
				{
					return cell.ActualWidth;
				}

				// less probably
				if (cell.ColumnSpan < minColumnSpan)
				{
					minColumnSpan = cell.ColumnSpan;
					width = cell.ActualWidth;
				}
			}

			return width;
		}

		/// <summary>
		/// Sums per-column widths over [startColumn, startColumn + columnSpan); a span of 0 gives
		/// 0.
		/// </summary>
		public double GetColumnsActualWidth(int startColumn, int columnSpan)
		{
			double width = 0;

			var endColumn = startColumn + columnSpan;
			for (int column = startColumn; column < endColumn; column++)
			{
				width += GetColumnActualWidth(column);
			}

			return width;
		}

		/// <summary>
		/// Same rule as GetColumnActualWidth, applied to rows and RowSpan.
		/// </summary>
		public double GetRowActualHeight(int row)
		{
			int minRowSpan = int.MaxValue;
			double height = 0;

			// Even hidden cells are taken into account.
			foreach (var cell in Cells.Where(c => c.Row == row))
			{
				// The most frequent case.
				if (cell.RowSpan == 1)
				{
					return cell.ActualHeight;
				}

                if (cell.RowSpan < minRowSpan)
                {
                    minRowSpan = cell.RowSpan;
                    height = cell.ActualHeight;                   
                }              
			}

			return height;
		}

		public double GetRowsActualHeight(int startRow, int rowSpan)
		{
			double height = 0;

			var endRow = startRow + rowSpan;
			for (int row = startRow; row < endRow; row++)
			{
				height += GetRowActualHeight(row);
			}

			return height;
		}

		/// <summary>
		/// Since the cells are resizable, the bounds might need a recalculation.
		/// </summary>
		public Rect GetCellBounds(StatsTableCellViewModel cell)
		{
			double top = 0, left = 0;

			for (var column = 0; column < cell.Column; column++)
			{
				left += GetColumnActualWidth(column);
			}

			for (int row = 0; row < cell.Row; row++)
			{
				top += GetRowActualHeight(row);
			}

			return new Rect(left, top, cell.ActualWidth, cell.ActualHeight);
		}

		public void SetDefaultActualSize()
		{
			ActualWidth = ActualHeight = 0;
			Cells.ForEach(c => c.SetActualSizeToDefault());
		}

		/// <summary>
		/// The column band always uses the table's full ActualHeight; GetRowBounds likewise uses
		/// ActualWidth.
		/// </summary>
		public Rect GetColumnBounds(int column)
		{
			double left = 0;

			for (int col = 0; col < column; col++)
			{
				left += GetColumnActualWidth(col);
			}

			return new Rect(left, 0, GetColumnActualWidth(column), ActualHeight);
		}

		public Rect GetRowBounds(int row)
		{
			double top = 0;

			for (int r = 0; r < row; r++)
			{
				top += GetRowActualHeight(r);
			}

			return new Rect(0, top, ActualWidth, GetRowActualHeight(row));
		}

		public bool IsColumnIntersectsWith(int col, Rect area)
		{
			return area.IntersectsWith(GetColumnBounds(col));
		}

		public bool IsRowIntersectsWith(int row, Rect area)
		{
			return area.IntersectsWith(GetRowBounds(row));
		}

		/// <summary>
		/// Yields, row by row, each grid position whose row band and column band both intersect the
		/// area. FirstOrDefault yields null for a position where no cell has that exact Row and
		/// Column.
		/// </summary>
		public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area)
		{
			for (int row = 0; row < RowsCount; row++)
			{
				if (IsRowIntersectsWith(row, area))
				{
					for (int column = 0; column < ColumnsCount; column++)
					{
						if (IsColumnIntersectsWith(column, area))
						{
							var cell = Cells.FirstOrDefault(c => c.Row == row && c.Column == column);

							yield return cell;
						}
					}
				}
			}
		}

		/// <param name="borderOptions">null if template should be used</param>
		public void SetBorderToSelectedCells(BorderOptions borderOptions, Template<BorderOptions> template)
		{
            // One transaction groups the border change of every selected cell into a single undo
            // step.
            using (var transaction = new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells"))
			{
				foreach (var cell in SelectedCells)
				{
					// Thickness depends on the whole selection. The explicit options are used when
					// given, otherwise the template's value, while SetBorder still receives the
					// original, possibly null, options.
					var thickness = StatsTableBorderHelper.GetBorderThickness(cell, SelectedCells,
																								borderOptions ??
																								template.Value);
					cell.SetBorder(thickness, borderOptions, template);
				}
			}
		}

		/// <summary>
		/// When no cell is focused, a fresh alignment dialog is created, so later alignment edits
		/// apply to all selected cells.
		/// </summary>
		private void OnCellSelectedChanged(StatsTableCellViewModel model)
		{
            if (model.IsSelected)
			{
				SelectedCells.AddIfNotContains(model);
			}
			else
			{
				SelectedCells.RemoveIfExists(model);
			}

			if (FocusedCell == null)
			{
				ResetAlignmentDialog();
			}
		}

		/// <summary>
		/// The previously focused cell is unfocused before the switch, and the new cell is added to
		/// the selection and exposes its own alignment dialog.
		/// </summary>
		private void OnCellFocusedChanged(StatsTableCellViewModel model)
		{
			if (FocusedCell != null && FocusedCell.IsFocused)
			{
				FocusedCell.IsFocused = false;
			}

			FocusedCell = model;

			SelectedCells.AddIfNotContains(model);
			AlignmentDialog = model.AlignmentDialog;
		}

		/// <summary>
		/// A resize of the focused cell drops focus from the table.
		/// </summary>
		private void OnCellActualSizeChanged(StatsTableCellViewModel model)
		{
			if (model == FocusedCell)
			{
				FocusedCell = null;
			}
		}

		/// <summary>
		/// Changes IsSelectionEmpty
		/// </summary>
		private void OnSelectedCellsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			IsSelectionEmpty = SelectedCells.Count == 0;
			UpdateDisplayOptionsMarkerOnSelection();
		}

		private void ResetCells(IEnumerable<StatsTableCellViewModel> cells)
		{
			cells.ForEach(c => c.Reset());
		}

		/// <summary>
		/// Returns false for fewer than two cells. The bounding box includes spans. Every grid
		/// position inside it must be the origin of some cell, and every cell must have ColumnSpan
		/// + RowSpan equal to 2. A full 2x2 block of single cells passes; removing one corner
		/// fails.
		/// </summary>
		public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells)
		{
			if (cells.Count <= 1)
				return false;

			//1. Find min col, min row, max col and max row, where cell is located
			int minColumn = Int32.MaxValue;
			int minRow = Int32.MaxValue;
			int maxColumn = 0;
			int maxRow = 0;

			foreach (var statsTableCellViewModel in cells)
			{
				if (statsTableCellViewModel.Column < minColumn)
					minColumn = statsTableCellViewModel.Column;

				if (statsTableCellViewModel.Row < minRow)
					minRow = statsTableCellViewModel.Row;

				if (statsTableCellViewModel.Column + statsTableCellViewModel.ColumnSpan - 1 > maxColumn)
					maxColumn = statsTableCellViewModel.Column + statsTableCellViewModel.ColumnSpan - 1;

				if (statsTableCellViewModel.Row + statsTableCellViewModel.RowSpan - 1 > maxRow)
					maxRow = statsTableCellViewModel.Row + statsTableCellViewModel.RowSpan - 1;
			}

			if (maxColumn - minColumn < 0 || maxRow - minRow < 0)
				return false;

			for (int column = minColumn; column <= maxColumn; column++)
			{
				for (int row = minRow; row <= maxRow; row++)
				{
					if (!cells.Any(cell => cell.Column == column && cell.Row == row))
						return false;
				}
			}

			//Check, whether columnspan and rowspan correspond to selected cells
			return cells.All(statsTableCellViewModel => statsTableCellViewModel.ColumnSpan + statsTableCellViewModel.RowSpan == 2);
		}

		#endregion

		#region Alignment Dialog

		/// <summary>
		/// The new dialog's AlignmentChanged is wired so its alignment spreads to every selected
		/// cell.
		/// </summary>
		private void ResetAlignmentDialog()
		{
			AlignmentDialog = new AlignmentDialogViewModel();
			AlignmentDialog.AlignmentChanged += CellAlignmentDialogAlignmentChanged;
		}

		private void OnCellAlignmentChanged(StatsTableCellViewModel model)
		{
		}

		private void CellAlignmentDialogAlignmentChanged(AlignmentDialogViewModel alignmentDialog, AlignmentDialogChangedEventArgs e)
		{
			foreach (var cell in SelectedCells)
			{
				cell.AlignmentDialog.Align(alignmentDialog.VerticalAlignment, alignmentDialog.HorizontalAlignment);
			}
		}

		#endregion

		#region IDropReceived implementation

		/// <summary>
		/// Always accepts the drag. NoDiagramInsertAvailable is called on each cell under the
		/// target area.
		/// </summary>
		public bool OnDragOver(PostflopDiagramDragInfo dragInfo)
		{
			var cellsToHighlight = GetCellsToInsertPostlopDiagram(dragInfo);
			var cells = GetCells(cellsToHighlight).ToList();

			cells.ForEach(c => c.NoDiagramInsertAvailable());
			// Cells highlighted on the previous drag-over that are not under the new area are
			// reset, then _highlightedCells remembers the current set for the next call.
			_highlightedCells.Where(c => !cells.Contains(c)).ForEach(c => c.NoDragOver());

			_highlightedCells = cells;

			return true;
		}

		/// <summary>
		/// The whole drop is one undo transaction, so one undo reverts the added rows and columns,
		/// the merge and the content.
		/// </summary>
		public void Receive(PostflopDiagramDragInfo dragInfo)
		{
		    using (var transaction = new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram"))
			{
				var cellsToHighlight = GetCellsToInsertPostlopDiagram(dragInfo);

				// Columns are added after the last one until the count reaches the area width; 2
				// columns and a width of 4 means two AddColumn calls. Rows grow the same way.
				while (ColumnsCount < cellsToHighlight.Width)
                    AddColumn(ColumnsCount - 1);

                while (RowsCount < cellsToHighlight.Height)
                    AddRow(RowsCount - 1);

				// The merge returns the cell that holds the diagram.
				var masterCell = MergeCells(GetCells(cellsToHighlight).ToList());
				masterCell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, masterCell, UndoRedoManager, true));

				// Clears the highlights left by the last OnDragOver call.
				_highlightedCells.ForEach(c => c.NoDragOver());

                masterCell.SetAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Stretch); // PostflopDiagram should occupy the whole cell
                masterCell.SetPadding(new Thickness());
			}
		}		

		#endregion
	}
}
