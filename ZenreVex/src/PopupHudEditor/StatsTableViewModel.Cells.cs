/*
 * Keeps the stats table's cell view models in step with the model and edits their places in the
 * grid. SetModel builds one view model per model cell through CreateCell, and GetModel writes them
 * back in list order. Every change of places (merge, new column, new row) first calls
 * PushPlacesUndo, which records each cell object with its column, row and spans, so undo runs
 * SetPlaces and restores exactly that list. ColumnsCount and RowsCount are not stored in the
 * model: UpdateCounts derives them from the furthest cell edge after each change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    // The table's cells, their places and the selection. A change of places (new rows and columns,
    // merges) is undone by putting back every cell where it was.
    public partial class StatsTableViewModel
    {
        /// <summary>
        /// Handed to every cell made by CreateCell and to the table MassClone returns, so all their
        /// edits go into one undo history.
        /// </summary>
        public readonly UndoRedoManager UndoRedoManager;

        // The cells the last drag-over of a diagram highlighted.
        private List<StatsTableCellViewModel> _highlightedCells = new List<StatsTableCellViewModel>();
        private StatsTableCellViewModel _focusedCell;
        private AlignmentDialogViewModel _alignmentDialog;
        private bool _isSelectionEmpty = true;
        /// <summary>
        /// Set only through UpdateCounts, from the cells' edges.
        /// </summary>
        private int _columnsCount;
        private int _rowsCount;
        private double _actualWidth;
        private double _actualHeight;

        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SelectedCells.CollectionChanged += OnSelectedCellsCollectionChanged;
            ResetAlignmentDialog();
            SetModel(model);
            // AddColumn gets ColumnsCount - 1, so the new column goes after the last one: with 3
            // columns it calls AddColumn(2) and the new cells land at column 3.
            AddColumnCommand = new RelayCommand(() => AddColumn(ColumnsCount - 1));
            AddRowCommand = new RelayCommand(() => AddRow(RowsCount - 1));
            // MergeCells gets a copy of the selection, because merging unselects the cells it
            // removes. The command is enabled only while IsCellsMakeRectangle accepts the
            // selection.
            MergeCellsCommand = new RelayCommand(() => MergeCells(SelectedCells.ToList()), () => IsCellsMakeRectangle(SelectedCells));
        }

        public ObservableCollection<StatsTableCellViewModel> Cells { get; } = new ObservableCollection<StatsTableCellViewModel>();

        public ObservableCollection<StatsTableCellViewModel> SelectedCells { get; } = new ObservableCollection<StatsTableCellViewModel>();

        public ICommand AddColumnCommand { get; }

        public ICommand AddRowCommand { get; }

        public ICommand MergeCellsCommand { get; }

        public StatsTableCellViewModel FocusedCell
        {
            get { return _focusedCell; }
            set
            {
                _focusedCell = value;
                RaisePropertyChanged();
            }
        }

        // Edits the alignment of the focused cell, or else of every selected cell.
        public AlignmentDialogViewModel AlignmentDialog
        {
            get { return _alignmentDialog; }
            set
            {
                _alignmentDialog = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSelectionEmpty
        {
            get { return _isSelectionEmpty; }
            set
            {
                _isSelectionEmpty = value;
                RaisePropertyChanged();
            }
        }

        public int ColumnsCount
        {
            get { return _columnsCount; }
            set
            {
                _columnsCount = value;
                RaisePropertyChanged();
            }
        }

        public int RowsCount
        {
            get { return _rowsCount; }
            set
            {
                _rowsCount = value;
                RaisePropertyChanged();
            }
        }

        public double ActualWidth
        {
            get { return _actualWidth; }
            set
            {
                _actualWidth = value;
                RaisePropertyChanged();
            }
        }

        public double ActualHeight
        {
            get { return _actualHeight; }
            set
            {
                _actualHeight = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(StatsTable model)
        {
            base.SetModel(model);
            Cells.Clear();
            // Cells is cleared first, so a second SetModel replaces the cells instead of adding to
            // them. Each new view model is wired to this table's events.
            model.Cells.ForEach(x => Cells.Add(CreateCell(x)));
            UpdateCounts();
        }

        public override StatsTable GetModel(StatsTable model)
        {
            // Replaces the model's list with the models of the cells now present, so cells a merge
            // removed are gone from the model too.
            model.Cells = Cells.Select(x => x.GetModel()).ToList();
            return model;
        }

        // A click selects the cell alone and focuses it; with addToSelection it adds the cell to
        // the selection or takes it out.
        public void SelectCell(StatsTableCellViewModel cell, bool addToSelection)
        {
            // Toggles only this cell; focus and the other selected cells are left as they are.
            if (addToSelection)
            {
                cell.IsSelected = !cell.IsSelected;
                return;
            }

            // Walks a copy, so the loop is not disturbed when SelectedCells changes as cells are
            // unselected.
            foreach (var other in SelectedCells.Where(x => x != cell).ToList())
            {
                other.IsFocused = false;
                other.IsSelected = false;
            }
            cell.IsSelected = true;
            cell.IsFocused = true;
        }

        public IEnumerable<StatsTableCellViewModel> GetCells(Int32Rect area)
        {
            // Takes every cell for which Intersects reports an overlap with the area, so a merged
            // cell that only partly overlaps it is included. ToList fixes the result against later
            // changes to Cells.
            return Cells.Where(x => x.Intersects(area.X, area.Y, area.Width, area.Height)).ToList();
        }

        // A diagram goes into the top left corner and covers the cells it asks for.
        public Int32Rect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo)
        {
            // Columns and Rows become the width and height: a diagram of 2 columns and 3 rows
            // gives a 2 by 3 rectangle at (0, 0).
            return new Int32Rect(0, 0, dragInfo.Columns, dragInfo.Rows);
        }

        // The top left cell grows over the others, which go.
        public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cells)
        {
            // The master is the cell with the lowest row, and among those the lowest column. The
            // list must not be empty, since First throws on an empty sequence.
            var master = cells.OrderBy(x => x.Row).ThenBy(x => x.Column).First();
            // The spans reach the furthest right and bottom edges. Example: cells at columns 1 and
            // 2, each of span 1, give a furthest edge of 3; minus the master's column 1, that is a
            // span of 2.
            int columnSpan = cells.Max(x => x.Column + x.ColumnSpan) - master.Column;
            int rowSpan = cells.Max(x => x.Row + x.RowSpan) - master.Row;

            // The record is taken before any cell goes, so undo brings the removed cells back at
            // their old places.
            PushPlacesUndo("MergeCells");
            foreach (var cell in cells.Where(x => x != master))
            {
                // Removed cells drop focus and selection first, so the selection keeps no cell
                // that has left the table.
                cell.IsFocused = false;
                cell.IsSelected = false;
                Cells.Remove(cell);
            }
            master.ColumnSpan = columnSpan;
            master.RowSpan = rowSpan;
            return master;
        }

        // A new column after the column index; cells spanning over that place grow.
        public void AddColumn(int index)
        {
            // Recorded before any cell moves, so undo restores the old columns and removes the new
            // cells.
            PushPlacesUndo("AddColumn");
            foreach (var cell in Cells)
            {
                // Cells right of index move one column right. Cells starting at or before index
                // whose span passes it widen by one. Example: index 1 and a cell at column 0 with
                // span 3, which ends at column 2 > 1, so its span becomes 4 and it covers the new
                // column 2.
                if (cell.Column > index)
                    cell.Column++;
                else if (cell.Column + cell.ColumnSpan - 1 > index)
                    cell.ColumnSpan++;
            }
            // Only rows where no cell covers the new column get an empty text cell; rows under a
            // widened cell are already covered. RowsCount does not change here.
            for (int row = 0; row < RowsCount; row++)
            {
                if (!Cells.Any(x => x.Intersects(index + 1, row)))
                    Cells.Add(CreateCell(new StatsTableCell { Column = index + 1, Row = row, Content = new TextCellContent() }));
            }
            UpdateCounts();
        }

        public void AddRow(int index)
        {
            // Same as AddColumn with rows and columns swapped. Example: index 0 and a cell at row
            // 0 with row span 2: the span becomes 3, cells below move down, and gaps in row 1 get
            // empty text cells.
            PushPlacesUndo("AddRow");
            foreach (var cell in Cells)
            {
                if (cell.Row > index)
                    cell.Row++;
                else if (cell.Row + cell.RowSpan - 1 > index)
                    cell.RowSpan++;
            }
            for (int column = 0; column < ColumnsCount; column++)
            {
                if (!Cells.Any(x => x.Intersects(column, index + 1)))
                    Cells.Add(CreateCell(new StatsTableCell { Column = column, Row = index + 1, Content = new TextCellContent() }));
            }
            UpdateCounts();
        }

        public void UnhighlightAllCells()
        {
            // Clears the highlight on every cell, not only on those in _highlightedCells.
            Cells.ForEach(x => x.IsHighLighted = false);
        }

        // The copy's filters are cloned too (the helper clones each filter once).
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // For each cell whose stat or container refers to a stored filter, the helper clones
            // that filter and the copy's cell is pointed at the clone's Id. An id that resolves to
            // no stored filter stays as it is.
            var table = GetModel().CloneByProto();
            foreach (var cell in table.Cells)
            {
                if (cell.Content is StatCellContent<Filter> stat && stat.EntityId.GetEntity<Filter>() is Filter filter)
                    stat.EntityId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
                else if (cell.Content is IFilterContainer container && container.FilterId.GetEntity<Filter>() is Filter containerFilter)
                    container.FilterId = massCloneHelper.CloneFilter(containerFilter, dialogResult).Id;
            }
            // The copy shares this table's undo manager.
            return new StatsTableViewModel(table, UndoRedoManager, parent);
        }

        private StatsTableCellViewModel CreateCell(StatsTableCell model)
        {
            // This table is both ParentTable and Parent. SetModel runs after Model and
            // UndoRedoManager are set.
            var cell = new StatsTableCellViewModel { UndoRedoManager = UndoRedoManager, ParentTable = this, Model = model, Parent = this };
            cell.SetModel(model);
            cell.GotFocus += OnCellFocusedChanged;
            cell.Selected += OnCellSelectedChanged;
            cell.Unselected += OnCellSelectedChanged;
            // Only changes of width and height are passed on to the size handler.
            cell.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(cell.ActualWidth) || e.PropertyName == nameof(cell.ActualHeight))
                    OnCellActualSizeChanged(cell);
            };
            return cell;
        }

        private void UpdateCounts()
        {
            // Counts are furthest edges, not numbers of cells: a cell at column 2 with span 2
            // makes ColumnsCount 4. DefaultIfEmpty gives 0 for an empty table, where Max would
            // throw.
            ColumnsCount = Cells.Select(x => x.Column + x.ColumnSpan).DefaultIfEmpty(0).Max();
            RowsCount = Cells.Select(x => x.Row + x.RowSpan).DefaultIfEmpty(0).Max();
        }

        private void PushPlacesUndo(string name)
        {
            // The values are copied now, paired with the cell objects themselves, so restoring
            // reuses the same view models and their content.
            var places = Cells.Select(x => (Cell: x, x.Column, x.Row, x.ColumnSpan, x.RowSpan)).ToList();
            // Undo calls SetPlaces, which itself pushes a record of the places it replaces.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(x => x.SetPlaces(places)), this, name);
        }

        private void SetPlaces(List<(StatsTableCellViewModel Cell, int Column, int Row, int ColumnSpan, int RowSpan)> places)
        {
            PushPlacesUndo("SetPlaces");
            // Cells missing from the snapshot, such as those a new column added, drop focus and
            // selection before they leave the table.
            foreach (var cell in Cells.Where(x => places.All(p => p.Cell != x)).ToList())
            {
                cell.IsFocused = false;
                cell.IsSelected = false;
            }
            // Rebuilt in snapshot order, which also brings back cells a merge removed.
            Cells.Clear();
            foreach (var place in places)
            {
                place.Cell.Column = place.Column;
                place.Cell.Row = place.Row;
                place.Cell.ColumnSpan = place.ColumnSpan;
                place.Cell.RowSpan = place.RowSpan;
                Cells.Add(place.Cell);
            }
            UpdateCounts();
        }
    }
}
