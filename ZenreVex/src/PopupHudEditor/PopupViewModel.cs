/*
 * Holds the pages of the edited popup, copies them to and from the Popup model, and keeps one page
 * selected. Adding and removing a page both go through the shared UndoRedoManager, and each step
 * pushes its own inverse. Undoing an add therefore removes that same page object, and undoing a
 * remove puts it back. The manager is also handed on to every page.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    // The edited popup: its pages as tabs.
    public class PopupViewModel : ViewModelBase<Popup>
    {
        private const double TabsHeight = 24;
        private const double TabsWidth = 80;

        private readonly UndoRedoManager _undo;
        private StatPageViewModel _selectedPage;

        /// <summary>
        /// The base is told not to load the model, because loading builds page view models that
        /// need _undo; SetModel runs once the field is set.
        /// </summary>
        public PopupViewModel(Popup model, UndoRedoManager undo, object parent) : base(model, false, parent)
        {
            _undo = undo;
            SetModel(model);
        }

        public ObservableCollection<StatPageViewModel> Pages { get; } = new ObservableCollection<StatPageViewModel>();

        public StatPageViewModel SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                _selectedPage = value;
                RaisePropertyChanged();
            }
        }

        public override void SetModel(Popup model)
        {
            base.SetModel(model);
            Pages.Clear();
            model.StatPages.ForEach(x => Pages.Add(new StatPageViewModel(x, _undo, this)));
            SelectedPage = Pages.FirstOrDefault();
        }

        public override Popup GetModel(Popup model)
        {
            model.StatPages = Pages.Select(x => x.GetModel()).ToList();
            return model;
        }

        // The room the tab strip takes beside the pages.
        public Thickness GetNonWorkingAreaThickness()
        {
            // LeftTop reserves an 80-wide strip on the left, Bottom reserves a 24-high strip
            // below, and every other placement reserves a 24-high strip above.
            switch (Model.TabsPlacement)
            {
                case PopupTabsPlacement.LeftTop:
                    return new Thickness(TabsWidth, 0, 0, 0);
                case PopupTabsPlacement.Bottom:
                    return new Thickness(0, 0, 0, TabsHeight);
                default:
                    return new Thickness(0, TabsHeight, 0, 0);
            }
        }

        public void AddPage()
        {
            AddPage(new StatPageViewModel(new StatPage { Id = IdHelper.GenerateUniqueId() }, _undo, this));
        }

        /// <summary>
        /// RemovePage's undo step also calls this, so it restores the same page instance and makes
        /// it the selected tab.
        /// </summary>
        private void AddPage(StatPageViewModel page)
        {
            _undo.Push(new UndoRedoOperation<PopupViewModel>(x => x.RemovePage(page)), this, "AddPage");
            Pages.Add(page);
            SelectedPage = page;
        }

        public void RemovePage(StatPageViewModel page)
        {
            _undo.Push(new UndoRedoOperation<PopupViewModel>(x => x.AddPage(page)), this, "RemovePage");
            Pages.Remove(page);
            // With no pages left, SelectedPage becomes null.
            SelectedPage = Pages.FirstOrDefault();
        }
    }
}
