/*
 * Edits a stored range report and builds its result. The constructor fills the selection lists,
 * asks the research database whether a result is stored and attaches change handlers. SetModel
 * copies the model into bindable properties and GetModel copies them back. Most edits to those
 * properties, the base range, the expression or the custom dialogs end in SaveReport, which writes
 * the whole model again. Building runs through the commands: VerifyExpression gates it, the
 * private BuildReport awaits the builder and saves the result on a worker task, and a per-run
 * cancellation source lets Stop end a run until saving begins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Common.Controls.CustomControls;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.RangeResearch
{
    public class RangeReportViewModel: MultiEntityViewModel<RangeReport>, IReportLoadingObserver
    {
        // Set before the base constructor calls SetModel, which reads the stored header.
        private readonly IRangeResearchDbService _rangeResearchDbService = Workflow.Get<IRangeResearchDbService>();
        
        /// <summary>
        /// Replaced at the start of each build run; Stop cancels whichever source the latest run
        /// created.
        /// </summary>
        private CancellationTokenSource _buildReportCancellationTokenSource;
        /// <summary>
        /// Holds a leading 0 entry ahead of the enum values; GetModel stores 0 as a null Room, and
        /// SetModel turns a null Room back into 0.
        /// </summary>
        public List<Rooms> AvailableRooms { get; set; }
        /// <summary>
        /// True only while the result is being written; CanStopBuildReport reads it so Stop is
        /// disabled during the save.
        /// </summary>
        private bool _buildReportIsSaving;
        private List<PopupProfile> _availableProfiles;
        private List<ColorMarker> _availableColorMarkers;
        private List<GameTypeOption> _availableGameTypes;
        private List<PlayerAlias> _availableAliases;
        private PlayerAlias _selectedAlias;
        private bool _isNameInEditMode;
        private BaseStatsRangeViewModel _baseStatsRange;
        private StatisticalExpressionViewModel _expression;
        private bool _isFish;
        private bool _isReg;
        private ColorMarker _colorMarker;
        private GameTypeOption _gameType;
        private ProgressViewModel _buildProgress;
        private bool _hasReportResult;
        private string _buildProgressResult;
        private PopupProfile _popupProfile;
        private Rooms _room;
        private bool _isOpeningReport;
        private double _loadReportProgressPercents;
        private RangeReportResultViewModel _result;
        private bool _isReportTabSelected;
        private CustomFilterDialogViewModel _customFilterDialog;
        private CustomPopupDialogViewModel _customPopupDialog;
        private bool _isCustomPopupDialogAvailable;
        private bool _isCustomFilterDialogAvailable;

        public RangeReportViewModel(RangeReport model) : base(model)
        {
            // Value 0 is prepended so the room list always has an entry meaning no room, whatever
            // values the enum defines.
            AvailableRooms = new List<Rooms> { 0 }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms>()).ToList();
            AvailableGameTypes = ConfigGameTypes.I.GameTypes;
            // SetModel has already run, so a marker it found is kept and only a missing one falls
            // back to the blank entry.
            LoadColorMarkersSelectionList();
            LoadProfilesSelectionList();
            LoadAliasesSelectionList();
            // A stored result is shown as built; its data is read when it is first shown.
            HasReportResult = _rangeResearchDbService.HasData(model.Id);
            if (HasReportResult)
                Result = new RangeReportResultViewModel(new RangeReportResult { Header = _rangeResearchDbService.GetReportHeader(model.Id) });

            // Handlers are attached only after SetModel and the list loading, so assigning the
            // initial values does not start a round of saves.
            PropertyChanged += RangeReportViewModel_PropertyChanged;
            BaseStatsRange.RangeChanged += BaseStatsRange_RangeChanged;
            Expression.PropertyChanged += Expression_PropertyChanged;
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigColorMarkers>>().Subscribe(OnColorMarkersChanged);
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(OnConfigGameTypesChanged);
            // The cloned profile itself is not used; any clone just reloads the whole profile
            // list.
            Workflow.EventAggregator.GetEvent<MultiEntityCloned<PopupProfile>>().Subscribe(x => OnPopupProfileCreated(x.Clone));
        }

        public List<PopupProfile> AvailableProfiles
        {
            get => _availableProfiles;
            set
            {
                _availableProfiles = value;
                RaisePropertyChanged(nameof(AvailableProfiles));
            }
        }

        public List<ColorMarker> AvailableColorMarkers
        {
            get => _availableColorMarkers;
            set
            {
                _availableColorMarkers = value;
                RaisePropertyChanged(nameof(AvailableColorMarkers));
            }
        }

        public List<GameTypeOption> AvailableGameTypes
        {
            get => _availableGameTypes;
            set
            {
                _availableGameTypes = value;
                RaisePropertyChanged(nameof(AvailableGameTypes));
            }
        }

        public List<PlayerAlias> AvailableAliases
        {
            get => _availableAliases;
            set
            {
                _availableAliases = value;
                RaisePropertyChanged(nameof(AvailableAliases));
            }
        }

        public PlayerAlias SelectedAlias
        {
            get => _selectedAlias;
            set
            {
                _selectedAlias = value;
                RaisePropertyChanged(nameof(SelectedAlias));
            }
        }
        
        public bool IsNameInEditMode
        {
            get => _isNameInEditMode;
            set
            {
                _isNameInEditMode = value;
                RaisePropertyChanged(nameof(IsNameInEditMode));
            }
        }

        public BaseStatsRangeViewModel BaseStatsRange
        {
            get => _baseStatsRange;
            set
            {
                _baseStatsRange = value;
                RaisePropertyChanged(nameof(BaseStatsRange));
            }
        }

        public StatisticalExpressionViewModel Expression
        {
            get => _expression;
            set
            {
                _expression = value;
                RaisePropertyChanged(nameof(Expression));
            }
        }

        /// <summary>
        /// A change to this, IsReg, ColorMarker, GameType, Room or SelectedAlias raises
        /// PropertyChanged, and RangeReportViewModel_PropertyChanged turns that into a save of the
        /// whole report.
        /// </summary>
        public bool IsFish
        {
            get { return _isFish; }
            set
            {
                _isFish = value;
                RaisePropertyChanged(nameof(IsFish));
            }
        }

        public bool IsReg
        {
            get { return _isReg; }
            set
            {
                _isReg = value;
                RaisePropertyChanged(nameof(IsReg));
            }
        }

        public ColorMarker ColorMarker
        {
            get { return _colorMarker; }
            set
            {
                _colorMarker = value;
                RaisePropertyChanged(nameof(ColorMarker));
            }
        }

        /// <summary>
        /// SetModel falls back to the first configured game type, and Build and Rebuild are enabled
        /// only while this is non-null.
        /// </summary>
        public GameTypeOption GameType
        {
            get { return _gameType; }
            set
            {
                _gameType = value;
                RaisePropertyChanged(nameof(GameType));
            }
        }

        /// <summary>
        /// Replaced by each build run; its IsWorking flag decides whether Build, Rebuild or Stop is
        /// enabled.
        /// </summary>
        public ProgressViewModel BuildProgress
        {
            get { return _buildProgress; }
            set
            {
                _buildProgress = value;
                RaisePropertyChanged(nameof(BuildProgress));
            }
        }

        /// <summary>
        /// Chooses between the two build commands: Build needs this false, Rebuild needs it true.
        /// </summary>
        public bool HasReportResult
        {
            get { return _hasReportResult; }
            set
            {
                _hasReportResult = value;
                RaisePropertyChanged(nameof(HasReportResult));
            }
        }

        /// <summary>
        /// Summary text, written after a build finishes or rebuilt from the stored header in
        /// SetModel.
        /// </summary>
        public string BuildProgressResult
        {
            get { return _buildProgressResult; }
            set
            {
                _buildProgressResult = value;
                RaisePropertyChanged(nameof(BuildProgressResult));
            }
        }

        public PopupProfile PopupProfile
        {
            get { return _popupProfile; }
            set
            {
                _popupProfile = value;
                RaisePropertyChanged(nameof(PopupProfile));
            }
        }

        public Rooms Room
        {
            get { return _room; }
            set
            {
                _room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        public bool IsOpeningReport
        {
            get => _isOpeningReport;
            set
            {
                _isOpeningReport = value;
                RaisePropertyChanged(nameof(IsOpeningReport));
            }
        }

        public double LoadReportProgressPercents
        {
            get => _loadReportProgressPercents;
            set
            {
                _loadReportProgressPercents = value;
                RaisePropertyChanged(nameof(LoadReportProgressPercents));
            }
        }

        /// <summary>
        /// Replaced after every build; the constructor sets a header-only instance when a stored
        /// result exists.
        /// </summary>
        public RangeReportResultViewModel Result
        {
            get => _result;
            set
            {
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        public bool IsReportTabSelected
        {
            get => _isReportTabSelected;
            set
            {
                _isReportTabSelected = value;
                RaisePropertyChanged(nameof(IsReportTabSelected));
            }
        }

        public CustomFilterDialogViewModel CustomFilterDialog
        {
            get => _customFilterDialog;
            set
            {
                _customFilterDialog = value;
                RaisePropertyChanged(nameof(CustomFilterDialog));
            }
        }

        public CustomPopupDialogViewModel CustomPopupDialog
        {
            get => _customPopupDialog;
            set
            {
                _customPopupDialog = value;
                RaisePropertyChanged(nameof(CustomPopupDialog));
            }
        }

        /// <summary>
        /// Lets a build run on a database with no built hands, as long as a custom popup or a
        /// custom filter is chosen.
        /// </summary>
        public bool ContainsStatsToBuild => CustomPopupDialog.Entity != null || CustomFilterDialog.Entity != null;

        /// <summary>
        /// This flag and IsCustomFilterDialogAvailable exclude each other: choosing an entity in
        /// one dialog disables the other.
        /// </summary>
        public bool IsCustomPopupDialogAvailable
        {
            get => _isCustomPopupDialogAvailable;
            set
            {
                _isCustomPopupDialogAvailable = value;
                RaisePropertyChanged(nameof(IsCustomPopupDialogAvailable));
            }
        }

        public bool IsCustomFilterDialogAvailable
        {
            get => _isCustomFilterDialogAvailable;
            set
            {
                _isCustomFilterDialogAvailable = value;
                RaisePropertyChanged(nameof(IsCustomFilterDialogAvailable));
            }
        }

        /// <summary>
        /// A new command object is created on each read; whether it is enabled comes from
        /// CanBuildReport.
        /// </summary>
        public ICommand BuildReportCommand => new RelayCommand(BuildReport, CanBuildReport);
        
        public ICommand RebuildReportCommand => new RelayCommand(RebuildReport, CanRebuildReport);

        public ICommand StopCommand => new RelayCommand(Stop, CanStopBuildReport);

        /// <summary>
        /// The model is saved first, and the value SaveEntity returns is what the builder works
        /// from.
        /// </summary>
        private async void BuildReport()
        {
            if (!VerifyExpression())
                return;

            await BuildReport(GetModel().SaveEntity());
        }

        private async void RebuildReport()
        {
            if (!VerifyExpression())
                return;

            // The stored result is deleted on a worker task and awaited, so the old data is
            // removed before the new run begins.
            await Task.Factory.StartNew(DeleteReport);

            await BuildReport(GetModel().SaveEntity());
        }

        /// <summary>
        /// For example, a custom report with FoundPlayers 12 and HandsProcessed 3400 ends with "12
        /// &lt;players found&gt;, 3400 &lt;hands processed&gt;". Otherwise LoadedPlayers 40,
        /// PlayersProcessedWhileFinding 500 and an elapsed time of 1:02:03 give "40/500 &lt;players
        /// found&gt;, 01:02:03".
        /// </summary>
        private async Task BuildReport(RangeReport report)
        {
            _buildReportCancellationTokenSource = new CancellationTokenSource();
            
            // Clearing these first means the previous summary and result flag do not remain while
            // the new run is in progress.
            BuildProgressResult = null;
            HasReportResult = false;
            var playersCount = Workflow.Get<PlayersRepository>().PlayersCount;
            // The observer starts from the repository's player count and is fed by the builder;
            // its counters later fill the header and the summary.
            var progress = new RangeReportBuildObserver(playersCount);
            BuildProgress = new ProgressViewModel(progress);
            
            var reportsBuilder = new RangeReportBuilder(progress);
            // Re-queries command enablement now that a working BuildProgress exists, so Stop can
            // become available.
            CommandManager.InvalidateRequerySuggested();
            
            // Cancelling the token through Stop ends this await early, and the run then goes on to
            // save whatever the builder returned.
            var reportData = await reportsBuilder.BuildReportAsync(report, _buildReportCancellationTokenSource.Token);

            // The header records the report, the found, processed and loaded player counts, the
            // hands processed and the local build time.
            var reportResult = new RangeReportResult
            {
                Data = reportData,
                Header = new RangeReportResultHeader(report, reportData.PlayersFound, 
                    progress.PlayersProcessedWhileFinding, progress.LoadedPlayers, progress.HandsProcessed, DateTime.Now)
            };
            
            progress.OnSavingStarted();
            // Set before the write starts so CanStopBuildReport disables Stop for the whole save.
            _buildReportIsSaving = true;
            
            // The database write runs off the UI thread, and the next lines wait for it to finish
            // before they run.
            await Task.Factory.StartNew(() =>
            {
                Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult);
            });
            
            _buildReportIsSaving = false;
            progress.OnSavingCompleted();

            // A result is marked as present only when the builder returned data.
            HasReportResult = reportResult.Data != null;

            if (report.IsCustomFilterReport || report.IsCustomPopupReport)
                BuildProgressResult = string.Format("{0} {1}, {2} {3}",
               progress.FoundPlayers,
               ZenreVex.Properties.RangeResearch.PlayersFound,
               progress.HandsProcessed,
               ZenreVex.Properties.RangeResearch.HandsProcessed);
            else
                BuildProgressResult = string.Format("{0}/{1} {2}, {3}",
               progress.LoadedPlayers,
               progress.PlayersProcessedWhileFinding,
               ZenreVex.Properties.RangeResearch.PlayersFound,
               progress.ElapsedTime.ToString(@"hh\:mm\:ss"));

            // Flags have changed, so command enablement is queried again before the new result
            // view model is shown.
            CommandManager.InvalidateRequerySuggested();
            Result = new RangeReportResultViewModel(reportResult);
            // Selecting the new result brings it into view straight after the build.
            Result.IsSelected = true;
        }
        
        /// <summary>
        /// Reached from the base constructor before the constructor body runs, so the selection
        /// lists are still unset here and values are looked up directly in config and repositories.
        /// </summary>
        public override void SetModel(RangeReport model)
        {
            base.SetModel(model);
            BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange, true, null);
            Expression = new StatisticalExpressionViewModel(model.Expression, true, null){ShouldBeBoolean = true};
            IsReg = model.IsReg;
            IsFish = model.IsFish;
            
            // An empty Guid leaves this null; LoadColorMarkersSelectionList then selects the blank
            // marker.
            ColorMarker = model.ColorMarkerId == Guid.Empty ? null : ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId);
            // An id of 0, or one FindGameType does not resolve, falls back to the first configured
            // game type.
            GameType = model.GameTypeOptionId == 0 ? null : ConfigGameTypes.I.FindGameType(model.GameTypeOptionId);
            if (GameType == null)
                GameType = ConfigGameTypes.I.GameTypes.FirstOrDefault();
            // Falls back to the first profile in the repository when the stored id does not
            // resolve.
            PopupProfile = model.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
            Room = model.Room ?? 0;

            // For a normal report, PlayersFound 30, PlayersProcessed 500 and PlayersLoaded 25 give
            // "30/500 <players found>, 25/30 <players loaded>". A build date is appended on a new
            // line only when it is not the default value.
            var reportHeader = _rangeResearchDbService.GetReportHeader(model.Id);
            
            if (reportHeader != null)
            {
                if (reportHeader.Report.IsCustomFilterReport || reportHeader.Report.IsCustomPopupReport)
                {
                    BuildProgressResult = $"{reportHeader.PlayersFound} {ZenreVex.Properties.RangeResearch.PlayersFound}, {reportHeader.HandsProcessed} {ZenreVex.Properties.RangeResearch.HandsProcessed}";
                }
                else
                {
                    BuildProgressResult = $"{reportHeader.PlayersFound}/{reportHeader.PlayersProcessed} {ZenreVex.Properties.RangeResearch.PlayersFound}, " +
                                          $"{reportHeader.PlayersLoaded}/{reportHeader.PlayersFound} {ZenreVex.Properties.RangeResearch.PlayersLoaded}";
                }

                if (reportHeader.DateBuilt != default(DateTime))
                    BuildProgressResult += $"\n{ZenreVex.Properties.RangeResearch.Built} {reportHeader.DateBuilt}";
            }

            // An alias id of 0 leaves SelectedAlias unchanged, which is null on the first call.
            if (model.AliasId != 0)
                SelectedAlias = model.AliasId.GetEntity<PlayerAlias>();

            CustomFilterDialog = new CustomFilterDialogViewModel(model.CustomFilter)
            {
                EntityName = PropertiesHelper<Properties.Common>.GetValue("Stat")
            };
            CustomPopupDialog = new CustomPopupDialogViewModel(model.CustomPopup);
            CustomPopupDialog.SelectedEntityChanged += CustomPopupDialog_SelectedEntityChanged;
            CustomFilterDialog.SelectedEntityChanged += CustomFilterDialog_SelectedEntityChanged;
            // A model that has a custom popup hides the filter dialog, and one with a filter hides
            // the popup dialog; with neither set, both are offered.
            IsCustomFilterDialogAvailable = model.CustomPopup == null;
            IsCustomPopupDialogAvailable = model.CustomFilter == null;
        }
        
        /// <summary>
        /// Reverses SetModel: the blank marker (null Color) is stored as an empty Guid, room 0 as
        /// null, and a missing profile or alias as id 0.
        /// </summary>
        public override RangeReport GetModel(RangeReport model)
        {
            base.GetModel(model);
            model.Expression = Expression.GetModel();
            model.IsReg = IsReg;
            model.IsFish = IsFish;
            model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;
            model.BaseStatsRange = BaseStatsRange.GetModel();
            model.GameTypeOptionId = GameType.Id;
            model.Room = Room != 0 ? Room : (Rooms?)null;
            model.PopupProfileId = PopupProfile?.Id ?? 0;
            model.AliasId = SelectedAlias?.Id ?? 0;
            model.CustomFilter = CustomFilterDialog.Entity;
            model.CustomPopup = CustomPopupDialog.Entity;

            return model;
        }

        /// <summary>
        /// Checks run in this order: empty hand database without custom stats, then a blank
        /// expression, then an unverified expression.
        /// </summary>
        private bool VerifyExpression()
        {
            if (!HasBuiltHands())
            {
                // With no built hands, a build is allowed only when a custom popup or filter
                // supplies its own stats.
                if (!ContainsStatsToBuild)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(ZenreVex.Properties.RangeResearch.EmptyDatabaseMsg);

                    return false;
                }
            }

            // A blank expression needs no verification and lets the build go ahead.
            if (string.IsNullOrWhiteSpace(Expression.Value))
                return true;

            if (!Expression.IsVerified)
            {
                // Verification is attempted once here, and IsVerified is checked again immediately
                // afterwards.
                Expression.VerifyCommand.Execute(null);

                if (!Expression.IsVerified)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(ZenreVex.Properties.RangeResearch.VerifyExpressoinMsg);
                    return false;
                }
            }

            return true;
        }

        private bool HasBuiltHands()
        {
            return DatabaseService.GetBuiltHandsCount() > 0;
        }

        private bool IsGameTypeSelected()
        {
            return GameType != null;
        }
        
        private bool CanBuildReport()
        {
            // A null BuildProgress, before any run, counts as not working.
            return IsGameTypeSelected() && !HasReportResult && (BuildProgress?.IsWorking != true);
        }

        private bool CanRebuildReport()
        {
            return IsGameTypeSelected() && HasReportResult && (BuildProgress?.IsWorking != true);
        }

        private void Stop()
        {
            _buildReportCancellationTokenSource.Cancel();
        }

        private bool CanStopBuildReport()
        {
            // Stop is possible only while a run is working and its result is not yet being saved.
            return (BuildProgress?.IsWorking == true) && _buildReportIsSaving == false;
        }

        private void DeleteReport()
        {
            // Uses the base Model's id, the same id that HasData and GetReportHeader are queried
            // with.
            Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id);
        }

        public void SaveReport()
        {
            // Called by every change handler, so each edit writes the full model again.
            GetModel().SaveEntity();
        }

        /// <summary>
        /// This observer callback needs no action here.
        /// </summary>
        public void OnPlayerDataLoaded()
        {
        }

        #region Event Handlers
        private void OnColorMarkersChanged(ConfigColorMarkers model)
        {
            LoadColorMarkersSelectionList();
        }

        private void OnConfigGameTypesChanged(ConfigGameTypes sender)
        {
            AvailableGameTypes = ConfigGameTypes.I.GameTypes;
        }

        private void OnPopupProfileCreated(PopupProfile sender)
        {
            LoadProfilesSelectionList();
        }

        private void OnPopupProfileDeleted(PopupProfile sender)
        {
            LoadProfilesSelectionList();
        }

        private void OnPopupProfileUpdated(PopupProfile sender)
        {
            LoadProfilesSelectionList();
        }

        private void AliasesData_AliaseCreated(PlayerAlias sender)
        {
            LoadAliasesSelectionList();
        }

        private void AliasesData_AliaseDeleted(PlayerAlias sender)
        {
            LoadAliasesSelectionList();
        }

        private void AliasesData_AliaseUpdated(PlayerAlias sender)
        {
            LoadAliasesSelectionList();
        }

        private void RangeReportViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PopupProfile is not in this list, so changing it is stored only when another change
            // or a build saves the model.
            if (e.PropertyName == nameof(IsFish) || e.PropertyName == nameof(IsReg) || 
                e.PropertyName == nameof(ColorMarker) || e.PropertyName == nameof(GameType) || 
                e.PropertyName == nameof(Room) || e.PropertyName == nameof(SelectedAlias))
            {
                SaveReport();
            }
        }

        private void BaseStatsRange_RangeChanged(BaseStatsRangeViewModel sender)
        {
            SaveReport();
        }

        private void Expression_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SaveReport();
        }

        /// <summary>
        /// Choosing a popup clears the filter; when a result exists, its stored header takes the
        /// new popup and the result is marked unloaded so it is read again.
        /// </summary>
        private void CustomPopupDialog_SelectedEntityChanged(Popup popup)
        {
            if (popup != null)
            {
                CustomFilterDialog.Entity = null;

                if (Result?.Result?.Header?.Report != null)
                {
                    Result.Result.Header.Report.CustomPopup = popup;
                    _rangeResearchDbService.SaveReportHeader(Result.Result.Header);
                    Result.IsLoaded = false;
                }
            }

            IsCustomFilterDialogAvailable = popup == null;
            SaveReport();
        }

        /// <summary>
        /// Mirrors the popup handler, but the stored result header is left unchanged when a filter
        /// is chosen.
        /// </summary>
        private void CustomFilterDialog_SelectedEntityChanged(Filter filter)
        {
            if (filter != null)
                CustomPopupDialog.Entity = null;

            IsCustomPopupDialogAvailable = filter == null;
            SaveReport();
        }
        #endregion

        /// <summary>
        /// The config list is copied, and a blank marker with a null Color is inserted at index 0
        /// for "no marker". Keeping the current selection avoids a reset when the config reloads,
        /// although this setter still triggers a save once the handlers are attached.
        /// </summary>
        private void LoadColorMarkersSelectionList()
        {
            AvailableColorMarkers = new List<ColorMarker>(ConfigColorMarkers.I.ColorMarkers);
            AvailableColorMarkers.Insert(0, new ColorMarker { Color = null });
            ColorMarker = ColorMarker ?? AvailableColorMarkers.First();
        }

        private void LoadProfilesSelectionList()
        {
            AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
        }

        private void LoadAliasesSelectionList()
        {
            // A null first entry offers "no alias"; Union also drops duplicate aliases from the
            // repository list.
            AvailableAliases = new List<PlayerAlias> { null }.Union(Workflow.GetOrThrow<Repository<PlayerAlias>>().ListObjects).ToList();
        }
    }
}
