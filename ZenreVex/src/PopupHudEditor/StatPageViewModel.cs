/*
 * Mirrors a StatPage's items into view models and carries the commands of the page's create menu.
 * Each user change to Items pushes its inverse onto the shared UndoRedoManager, and actions on
 * several items run in one UndoTransaction. Loading from the model adds items without undo steps.
 * Whenever an item raises Selected, the page deselects all the others.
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
    // One tab of the edited popup: its items and the create menu's commands.
    public class StatPageViewModel : ViewModelBase<StatPage>
    {
        private readonly UndoRedoManager _undo;

        /// <summary>
        /// This constructor does the loading itself, so _undo is set before item view models are
        /// built from the model.
        /// </summary>
        public StatPageViewModel(StatPage model, UndoRedoManager undo, object parent) : base(model, false, parent)
        {
            _undo = undo;
            SetModel(model);
            AddTableCommand = new RelayCommand<CreateTableCommandParameter>(AddTable);
            AddTabsCommand = new RelayCommand(() => ViewModelTreeHelper.FindParent<PopupViewModel>(this).AddPage());
            AddHandsCommand = new RelayCommand(() => AddNewItem(new HandsCounterCellContent()));
            DeleteSelectedItemsCommand = new RelayCommand(DeleteSelectedItems);
            // Paste is enabled only while the shared buffer holds a list of page items, which is
            // the type Paste casts it to.
            PasteCommand = new RelayCommand(Paste, () => Buffer.Data is List<StatPageItemViewModel>);
        }

        public ObservableCollection<StatPageItemViewModel> Items { get; } = new ObservableCollection<StatPageItemViewModel>();

        /// <summary>
        /// With no parent popup the index part is null and the header is just "Page "; otherwise
        /// the first page is "Page 1".
        /// </summary>
        public string Header => "Page " + (ViewModelTreeHelper.FindParent<PopupViewModel>(this)?.Pages.IndexOf(this) + 1);

        public ICommand AddTableCommand { get; }

        public ICommand AddTabsCommand { get; }

        public ICommand AddHandsCommand { get; }

        public ICommand DeleteSelectedItemsCommand { get; }

        public ICommand PasteCommand { get; }

        public override void SetModel(StatPage model)
        {
            base.SetModel(model);
            Items.Clear();
            // Items from the stored model are added without undo steps, so opening a page leaves
            // nothing to undo.
            foreach (var item in model.StatPageItems)
                AddItemUndoable(new StatPageItemViewModel(item, EditorFactory.GetViewModel(item.Content, _undo), _undo, this), false);
        }

        public override StatPage GetModel(StatPage model)
        {
            model.StatPageItems = Items.Select(x => x.GetModel()).ToList();
            return model;
        }

        public void AddItem(StatPageItemViewModel item)
        {
            AddItemUndoable(item, true);
        }

        public void RemoveItem(StatPageItemViewModel item)
        {
            _undo.Push(new UndoRedoOperation<StatPageViewModel>(x => x.AddItem(item)), this, "RemoveItem");
            item.IsSelected = false;
            Items.Remove(item);
        }

        private void AddItemUndoable(StatPageItemViewModel item, bool undoable)
        {
            if (undoable)
                _undo.Push(new UndoRedoOperation<StatPageViewModel>(x => x.RemoveItem(item)), this, "AddItem");
            // Unhooking first keeps a single handler when undo re-adds an item that was removed
            // earlier.
            item.Selected -= OnItemSelected;
            item.Selected += OnItemSelected;
            Items.Add(item);
        }

        private void AddTable(CreateTableCommandParameter parameter)
        {
            var table = new StatsTable();
            for (int row = 0; row < parameter.Rows; row++)
            {
                for (int column = 0; column < parameter.Columns; column++)
                    table.Cells.Add(new StatsTableCell { Column = column, Row = row, Content = new TextCellContent() });
            }
            AddNewItem(table);
        }

        // A new item goes to the right of the others and takes the size of its content.
        private void AddNewItem(ProtoObject content)
        {
            // This is the right edge of the furthest item plus a 10-unit gap, with an unsized item
            // counted as 100 wide. Example: items at X 0 with width 50 and at X 70 with NaN width
            // give max(50, 170) + 10 = 180; an empty page gives 10.
            double x = Items.Select(item => item.Bounds.X + (double.IsNaN(item.Bounds.Width) ? 100 : item.Bounds.Width)).DefaultIfEmpty(0).Max() + 10;
            var model = new StatPageItem { Bounds = new Rect(x, 40, double.NaN, double.NaN), Content = content };
            AddItem(new StatPageItemViewModel(model, EditorFactory.GetViewModel(content, _undo), _undo, this));
        }

        private void DeleteSelectedItems()
        {
            // The selection is copied to a list first, because RemoveItem changes Items while it
            // would otherwise still be enumerated.
            using (new UndoTransaction(_undo, "DeleteItems"))
                Items.Where(x => x.IsSelected).ToList().ForEach(RemoveItem);
        }

        // Copies of the copied items, a little lower and to the right.
        private void Paste()
        {
            using (new UndoTransaction(_undo, "Paste"))
            {
                foreach (var copied in (List<StatPageItemViewModel>)Buffer.Data)
                {
                    // New view models are built for every paste, each placed 10 right and 10 down
                    // from the copied item.
                    var model = copied.GetModel().CloneByProto();
                    model.Bounds = model.Bounds.Shift(10, 10);
                    AddItem(new StatPageItemViewModel(model, EditorFactory.GetViewModel(model.Content, _undo), _undo, this));
                }
            }
        }

        private void OnItemSelected(StatPageItemViewModel item)
        {
            Items.Where(x => x != item).ForEach(x => x.IsSelected = false);
        }
    }
}
