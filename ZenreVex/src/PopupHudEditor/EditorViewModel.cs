/*
 * Lists the HUD and popup profiles not hidden in the editor, opens the chosen one into a
 * PopupViewModel with its own undo history, and writes the edited popup back on Save. Selecting a
 * profile drives everything: the setter calls Open, which clears the selection, makes a new
 * UndoRedoManager and wraps a clone of the stored popup. The new, clone and delete commands keep
 * the repositories and Profiles in step and then select the result. The style and mass-clone
 * commands act on whatever was last selected in the working area.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using Common.ObjectCopier;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Telemetry;

namespace ZenreVex.PopupHudEditor
{
    // The editor of the saved HUD and popup profiles. The chosen profile's popup is edited as a
    // copy; Save writes it into the stored profile, which the HUD reads on its next update.
    public class EditorViewModel : ObservableObject
    {
        private readonly HudProfileFactory _hudProfileFactory = new HudProfileFactory(new ProtoObjectCopier(), false);
        private readonly PopupProfileFactory _popupProfileFactory = new PopupProfileFactory(new ProtoObjectCopier(), false);
        private MultiEntity _selectedProfile;
        private PopupViewModel _popup;
        private object _selectedItem;
        /// <summary>
        /// Open never clears this, so a style copied in one profile can still be applied in
        /// another.
        /// </summary>
        private CellStyle _copiedStyle;

        public EditorViewModel()
        {
            // Hidden profiles are left out, and HUD profiles come before popup profiles.
            Profiles = new ObservableCollection<MultiEntity>(HudProfiles.ListObjects.Where(x => !x.IsHiddenInEditor).Cast<MultiEntity>()
                .Concat(PopupProfiles.ListObjects.Where(x => !x.IsHiddenInEditor)));
            // A new profile gets a popup with one page at once.
            NewHudProfileCommand = new RelayCommand(() => AddNewProfile(HudProfiles, new HudProfile { Popup = NewPopup() }, "HUD profile"));
            NewPopupProfileCommand = new RelayCommand(() => AddNewProfile(PopupProfiles, new PopupProfile(NewPopup()), "Popup profile"));
            // Clone and delete need a selected profile, and Save needs an open popup.
            CloneProfileCommand = new RelayCommand(CloneProfile, () => SelectedProfile != null);
            DeleteProfileCommand = new RelayCommand(DeleteProfile, () => SelectedProfile != null);
            SaveCommand = new RelayCommand(Save, () => Popup != null);
            // The ?. covers the time before any profile is opened, when UndoRedoManager is still
            // null.
            UndoCommand = new RelayCommand(() => UndoRedoManager.Undo(), () => UndoRedoManager?.CanUndo == true);
            RedoCommand = new RelayCommand(() => UndoRedoManager.Redo(), () => UndoRedoManager?.CanRedo == true);
            // A style can be copied only from a selected table cell that has one.
            CopyStyleCommand = new RelayCommand(() => _copiedStyle = SelectedCell.GetStyle(), () => SelectedCell?.HasStyle() == true);
            ApplyStyleCommand = new RelayCommand(ApplyStyle, () => _copiedStyle != null && SelectedCell != null);
            MassCloneCommand = new RelayCommand(MassClone, () => SelectedPageItem != null);

            Telemetric.Main.TrackEvent(TeleEvents.EditorOpened);
            LogSessions.Editor.LogMessage("Editor opened");
        }

        private static Repository<HudProfile> HudProfiles => Workflow.Get<Repository<HudProfile>>();

        private static Repository<PopupProfile> PopupProfiles => Workflow.Get<Repository<PopupProfile>>();

        public ObservableCollection<MultiEntity> Profiles { get; }

        // What can be dragged onto the cells.
        public List<Filter> Filters => Workflow.Get<Repository<Filter>>().ListObjects;

        public List<ExpressionStat> ExpressionStats => Workflow.Get<Repository<ExpressionStat>>().ListObjects;

        public MassCloneDialogResult MassCloneDialog { get; } = new MassCloneDialogResult();

        public ICommand NewHudProfileCommand { get; }

        public ICommand NewPopupProfileCommand { get; }

        public ICommand CloneProfileCommand { get; }

        public ICommand DeleteProfileCommand { get; }

        public ICommand SaveCommand { get; }

        public ICommand UndoCommand { get; }

        public ICommand RedoCommand { get; }

        public ICommand CopyStyleCommand { get; }

        public ICommand ApplyStyleCommand { get; }

        public ICommand MassCloneCommand { get; }

        /// <summary>
        /// This is replaced on every Open, so undo never reaches into edits made to another
        /// profile.
        /// </summary>
        public UndoRedoManager UndoRedoManager { get; private set; }

        /// <summary>
        /// Setting this, even to the same profile, reopens it and discards unsaved edits and the
        /// undo history.
        /// </summary>
        public MultiEntity SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                _selectedProfile = value;
                RaisePropertyChanged();
                Open(value);
            }
        }

        public PopupViewModel Popup
        {
            get { return _popup; }
            private set
            {
                _popup = value;
                RaisePropertyChanged();
            }
        }

        // The cell or item content whose properties are shown.
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null unless the selection is a table cell.
        /// </summary>
        private StatsTableCellViewModel SelectedCell => SelectedItem as StatsTableCellViewModel;

        /// <summary>
        /// This is looked up again from SelectedItem on every read, so it always follows the
        /// current selection.
        /// </summary>
        private StatPageItemViewModel SelectedPageItem => ViewModelTreeHelper.FindParent<StatPageItemViewModel>(SelectedItem);

        public void OnItemInWorkingAreaSelected(object item)
        {
            SelectedItem = item;
        }

        private void Open(MultiEntity profile)
        {
            // The selection is cleared first so the property panel no longer points into the
            // previous popup.
            SelectedItem = null;
            if (profile == null)
            {
                Popup = null;
                return;
            }

            UndoRedoManager = new UndoRedoManager();
            // A profile whose popup is null opens a new one-page popup; that popup reaches the
            // profile only on Save.
            Popup = new PopupViewModel(GetPopup(profile)?.Clone() ?? NewPopup(), UndoRedoManager, this);
            LogSessions.Editor.LogMessage("Opened " + profile.Name);
        }

        // The popup goes into the stored profile object itself, the one the HUD holds.
        private void Save()
        {
            // The popup is cloned again, so edits made after saving do not reach the stored popup
            // until the next Save.
            var popup = Popup.GetModel().Clone();
            // Only HudProfile and PopupProfile are written; the log line runs in every case.
            if (SelectedProfile is HudProfile hudProfile)
            {
                hudProfile.Popup = popup;
                HudProfiles.SaveObject(hudProfile);
            }
            else if (SelectedProfile is PopupProfile popupProfile)
            {
                popupProfile.Popup = popup;
                PopupProfiles.SaveObject(popupProfile);
            }
            LogSessions.Editor.LogMessage("Saved " + SelectedProfile.Name);
        }

        private static Popup GetPopup(MultiEntity profile)
        {
            // Null when the profile is of neither type or has no popup.
            return (profile as HudProfile)?.Popup ?? (profile as PopupProfile)?.Popup;
        }

        private static Popup NewPopup()
        {
            // The collection-initializer form calls Add on the existing StatPages list, so that
            // list must already exist; the page gets a fresh id.
            return new Popup { StatPages = { new StatPage { Id = IdHelper.GenerateUniqueId() } } };
        }

        private void AddNewProfile<T>(Repository<T> repository, T profile, string kind) where T : MultiEntity
        {
            profile.Id = IdHelper.GenerateUniqueId();
            // The number is the repository count plus one, so with 3 profiles the new one is "HUD
            // profile 4"; names are not checked against existing ones.
            profile.Name = kind + " " + (repository.ListObjects.Count + 1);
            // The profile is stored before it enters Profiles, and selecting it then opens it.
            repository.AddObject(profile);
            repository.SaveObject(profile);
            Profiles.Add(profile);
            SelectedProfile = profile;
        }

        private void CloneProfile()
        {
            var name = SelectedProfile.Name + " (copy)";
            // Any profile that is not a HudProfile is taken as a PopupProfile.
            MultiEntity clone = SelectedProfile is HudProfile hudProfile
                ? (MultiEntity)_hudProfileFactory.CloneObject(name, hudProfile, true)
                : _popupProfileFactory.CloneObject(name, (PopupProfile)SelectedProfile, true);
            Profiles.Add(clone);
            SelectedProfile = clone;
        }

        private void DeleteProfile()
        {
            var profile = SelectedProfile;
            // Only an explicit Yes deletes; every other answer returns with nothing changed.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog("Delete " + profile.Name + "?", false) != MessageBoxResult.Yes)
                return;

            if (profile is HudProfile hudProfile)
                HudProfiles.DeleteObject(hudProfile);
            else
                PopupProfiles.DeleteObject((PopupProfile)profile);
            Profiles.Remove(profile);
            // Null makes Open clear the popup, which also disables Save.
            SelectedProfile = null;
            LogSessions.Editor.LogMessage("Deleted " + profile.Name);
        }

        // The copied style goes to every selected cell of the table, in one undo step.
        private void ApplyStyle()
        {
            // The using block ends the transaction even if a cell throws partway through.
            using (new UndoTransaction(UndoRedoManager, "ApplyStyle"))
                SelectedCell.ParentTable.SelectedCells.ForEach(x => x.ApplyStyle(_copiedStyle.Copy()));
        }

        // A copy of the selected item next to it, with copies of its filters.
        private void MassClone()
        {
            var item = SelectedPageItem;
            var page = ViewModelTreeHelper.FindParent<StatPageViewModel>(item);
            var clone = (StatPageItemViewModel)item.MassClone(MassCloneDialog, page, new MassCloneHelper());
            // The clone is moved 10 units right and down so it does not sit exactly on the
            // original.
            clone.Bounds.X += 10;
            clone.Bounds.Y += 10;
            page.AddItem(clone);
        }

        // A cell's look that the format painter copies to other cells.
        public class CellStyle
        {
            /// <summary>
            /// A style is made of the font, the two alignments and the background only; border and
            /// padding are not copied.
            /// </summary>
            public Templatable<FontOptions> FontOptions { get; set; }

            public VerticalAlignment VerticalAlignment { get; set; }

            public HorizontalAlignment HorizontalAlignment { get; set; }

            public Templatable<CellBackground> Background { get; set; }

            // Each cell gets its own copy, so the cells share no values.
            public CellStyle Copy()
            {
                // A null FontOptions stays null in the copy.
                return new CellStyle
                {
                    FontOptions = FontOptions?.CloneByProto(),
                    VerticalAlignment = VerticalAlignment,
                    HorizontalAlignment = HorizontalAlignment,
                    Background = Background.CloneByProto()
                };
            }
        }
    }
}
