/*
 * Keeps one report filter in force for a report view: either a custom filter edited in a popup or
 * a filter taken from a file. Every path ends in ApplyCustomFilter, ApplyFileFilter or
 * ClearFilter. These paths are the constructor's restore, applying, resetting or closing the
 * popup, removing a cell, and the file dialog and recent-files events. Each of the three sets
 * ActiveFileFilter and then calls SetFilter. SetFilter compares against a clone of the last
 * applied filter, and only on a change does it rebuild the removable cells, replace the editor's
 * model and send a state snapshot to the observer. Three flags are raised around calls to stop
 * re-entry through the popup setter and to keep SetFilter from redoing what the caller already
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;
using ZenreVex.Properties;
using Microsoft.Practices.Prism;

namespace ZenreVex.DataView
{
	using Poker = ZenreVex.Properties.Poker;

	/// <summary>
	/// Through IActiveReportFilterProvider, other code reads the filter in force and the path of
	/// its file, if any.
	/// </summary>
	public class ReportFilterStateViewModel : ObservableObject, IActiveReportFilterProvider
	{
		#region Fields

		private readonly IReportFiltersStateChangedObserver stateChangedObserver;
		/// <summary>
		/// Created on first use and then reused, so the observer is handed the same instance with
		/// refreshed values each time.
		/// </summary>
		private ReportFiltersStateInfo filtersStateInfo;
		/// <summary>
		/// Each of these three flags is true only while ResetFilter, ApplyFilter or
		/// RemoveFilterCell runs, respectively.
		/// </summary>
		private bool isResetting;
		private bool isApplying;
		private bool isRemovingCell;
		/// <summary>
		/// The CloneByProto copy of the last filter that SetFilter accepted; it is the baseline for
		/// IsFilterChanged, and null means no filter is applied.
		/// </summary>
		private ReportFilter appliedFilter;
		private ReportFilterFileInfo activeFileFilter;
		private ReportFilterViewModel reportFilterViewModel;
		private ObservableCollection<ReportFilterCellViewModel> filterCells;
		private ReportFilterFileDialogViewModel fileDialog;
		private ReportLastFiltersDialogViewModel lastFiltersDialog;
		private bool isPopupOpened;
		private ReportFilter activeFilter;

		#endregion

		// The state restores the recent files and the filter in use: the active file, or else the
		// custom filter.
		public ReportFilterStateViewModel(IReportFiltersStateChangedObserver stateChangedObserver, ReportFiltersStateInfo state)
		{
			this.stateChangedObserver = stateChangedObserver;
			FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
			RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(RemoveFilterCell);
			// The editor starts with an empty filter so the popup has a model before any saved
			// state is restored.
			ReportFilter = new ReportFilterViewModel(new ReportFilter(), true);
			FileDialog = new ReportFilterFileDialogViewModel(this);
			FileDialog.FiltersLoaded += OnFiltersLoaded;
			FileDialog.FilterSavedAs += OnFilterSavedAs;
			FileDialog.FileFilterChanged += OnFileFilterChanged;
			LastFiltersDialog = new ReportLastFiltersDialogViewModel(state.LastFiltersFiles);
			LastFiltersDialog.FileFilterSelected += OnFileFilterSelected;

			// The saved active file is looked up by name in the recent-files list only; if it is
			// not there, the saved custom filter is used instead.
			var activeFile = LastFiltersDialog.LastFilters.FirstOrDefault(x => x.Model.FileName == state.ActiveFilterFile)?.Model;
			if (activeFile != null)
			{
				ApplyFileFilter(activeFile);
			}
			else if (state.CustomFilter != null)
			{
				ApplyCustomFilter(state.CustomFilter);
			}
		}

		/// <summary>
		/// Also true when no filter is applied at all.
		/// </summary>
		public bool IsCustomFilterSelected => ActiveFileFilter == null;

		#region Properties

		public ReportFilterFileInfo ActiveFileFilter
		{
			get => activeFileFilter;
			set
			{
				// Only a different value raises the notification and syncs the recent-files
				// dialog.
				if (activeFileFilter != value)
				{
					activeFileFilter = value;

					RaisePropertyChanged(nameof(ActiveFileFilter));
					OnActiveFileFilterChanged(value);
				}
			}
		}

		public ReportFilterViewModel ReportFilter
		{
			get => reportFilterViewModel;
			set
			{
				reportFilterViewModel = value;
				RaisePropertyChanged(nameof(ReportFilter));
			}
		}

		public ObservableCollection<ReportFilterCellViewModel> FilterCells
		{
			get => filterCells;
			set
			{
				filterCells = value;
				RaisePropertyChanged(nameof(FilterCells));
			}
		}

		public ReportFilterFileDialogViewModel FileDialog
		{
			get => fileDialog;
			set
			{
				fileDialog = value;
				RaisePropertyChanged(nameof(FileDialog));
			}
		}

		public ReportLastFiltersDialogViewModel LastFiltersDialog
		{
			get => lastFiltersDialog;
			set
			{
				lastFiltersDialog = value;
				RaisePropertyChanged(nameof(LastFiltersDialog));
			}
		}

		public bool IsPopupOpened
		{
			get => isPopupOpened;
			set
			{
				// PropertyChanged is raised on every set, but the close/open handler runs only on
				// a real change.
				bool changed = isPopupOpened != value;

				isPopupOpened = value;
				RaisePropertyChanged(nameof(IsPopupOpened));

				if (changed)
				{
					OnPopupOpenedChanged(!value, value);
				}
			}
		}

		/// <summary>
		/// Each read of this property builds a new command instance.
		/// </summary>
		public ICommand ApplyFilterCommand => new RelayCommand(ApplyFilter);

		public ICommand ResetFilterCommand => new RelayCommand(ResetFilter);

		public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand { get; set; }

		#endregion

		#region Methods

		private void ResetFilter()
		{
			// Raised before closing the popup so the close does not run ApplyFilter and apply the
			// editor's contents just before they are cleared.
			isResetting = true;
			IsPopupOpened = false;

			ClearFilter();
			isResetting = false;
		}

		private void ApplyFilter()
		{
			// Raised before closing the popup so OnPopupOpenedChanged does not call ApplyFilter
			// again. It also tells SetFilter not to push the model back into the editor it came
			// from.
			isApplying = true;
			IsPopupOpened = false;

			var reportFilter = this.ReportFilter?.GetModel();
			// An unchanged filter is skipped, so closing the popup without edits keeps an active
			// file filter selected.
			if (IsFilterChanged(reportFilter))
			{
				ApplyCustomFilter(reportFilter);
			}
			isApplying = false;
		}

		private void RemoveFilterCell(ReportFilterCellViewModel cell)
		{
			// Raised so SetFilter leaves FilterCells alone; the clicked cell is removed here and
			// the other cells stay as they are.
			isRemovingCell = true;
			FilterCells.Remove(cell);

			var cloneFilter = this.ReportFilter.GetModel();
			// The cell's action resets its one setting on the editor's model; for example, the
			// Zoom cell sets IsZoom to false.
			cell.ClearValueAction(cloneFilter);

			ActiveFileFilter = null;
			// Called explicitly because the ActiveFileFilter setter does not fire when the value
			// was already null. Removing a cell always turns the result into a custom filter.
			LastFiltersDialog.HandleActiveFilterSwitched(null);
			ApplyCustomFilter(cloneFilter);
			isRemovingCell = false;
		}

		private void OnPopupOpenedChanged(bool droppedDown, bool isPopupOpened)
		{
			// Closing the popup any other way than through Apply or Reset applies what is in the
			// editor.
			if (!isPopupOpened && !isApplying && !isResetting)
			{
				ApplyFilter();
			}
		}

		private void OnActiveFileFilterChanged(ReportFilterFileInfo file)
		{
			LastFiltersDialog.HandleActiveFilterSwitched(ActiveFileFilter);
		}

		private void OnFiltersLoaded(List<ReportFilterFileInfo> filters)
		{
			// A null or empty load is ignored; otherwise the first loaded file becomes the active
			// filter.
			if (filters == null || filters.Count == 0)
			{
				return;
			}

			LastFiltersDialog.HandleFiltersLoaded(filters);

			ApplyFileFilter(filters[0]);
		}

		private void OnFilterSavedAs(ReportFilterSavedAsEventArgs args)
		{
			if (args.NewPath != args.PreviousPath)
			{
				//This is renaming
				if (args.PreviousPath != null)
				{
					LastFiltersDialog.HandleFilterFileNameChanged(args.ReportFilterFileInfo, args.PreviousPath);
				}
			}

			//This is "Save as", when report is filtered with the same "Save as" filter which is applied
			if (ActiveFileFilter == null)
			{
				LastFiltersDialog.HandleActiveFilterSwitched(args.ReportFilterFileInfo);
			}

			// The saved file becomes the active filter; the setter notifies the recent-files
			// dialog only if this is a different file.
			ActiveFileFilter = args.ReportFilterFileInfo;
		}

		private void OnFileFilterSelected(ReportFilterFileInfo file)
		{
			ApplyFileFilter(file);
		}

		private void ReapplyActiveFileFilter()
		{
			// Expects ActiveFileFilter to be set, which OnFileFilterChanged checks. The file is
			// reapplied only when its filter no longer equals the applied copy.
			if (IsFilterChanged(ActiveFileFilter.Filter))
			{
				ApplyFileFilter(ActiveFileFilter);
			}
		}

		private void ClearFilter()
		{
			ActiveFileFilter = null;
			// If nothing is applied, SetFilter returns at once and the observer is not notified.
			SetFilter(null);
		}

		private void ApplyCustomFilter(ReportFilter reportFilter)
		{
			ActiveFileFilter = null;
			SetFilter(reportFilter);
		}

		private void ApplyFileFilter(ReportFilterFileInfo fileFilter, bool applyImmediately = true)
		{
			ActiveFileFilter = fileFilter;
			// A null file clears the filter, the same as ClearFilter.
			SetFilter(fileFilter?.Filter.CloneByProto());
		}

		private void SetFilter(ReportFilter reportFilter)
		{
			// Going from no filter to no filter is not a change.
			if (reportFilter == null && appliedFilter == null)
			{
				return;
			}

			if (IsFilterChanged(reportFilter))
			{
				if (!isRemovingCell)
				{
					// Cells are rebuilt from the whole filter except during RemoveFilterCell,
					// which has already removed its cell.
					UpdateFilterCells(reportFilter);
				}

				// The baseline keeps a CloneByProto copy while ActiveFilter holds the instance
				// passed in; the editor and the cells work on that instance.
				appliedFilter = reportFilter?.CloneByProto();
				ActiveFilter = reportFilter;

				if (!isApplying)
				{
					// When the filter came from the editor (ApplyFilter), the editor keeps its own
					// model.
					UpdateReportFilterViewModel(reportFilter);
				}

				stateChangedObserver.OnReportFiltersStateChanged(GetFiltersStateInfo(), true);
			}
		}

		/// <summary>
		/// A null filter and one that hits all hands count as the same "no filter" state. With
		/// nothing applied, a filter that hits all hands is no change. With a filter applied, null
		/// is a change only if the applied filter narrows the hands. Otherwise Equals decides.
		/// </summary>
		private bool IsFilterChanged(ReportFilter reportFilter)
		{
			if (appliedFilter == null)
			{
				return reportFilter != null && !reportFilter.HitsAllHands();
			}

			if (reportFilter == null)
			{
				return !appliedFilter.HitsAllHands();
			}

			return !reportFilter.Equals(appliedFilter);
		}

		private void UpdateReportFilterViewModel(ReportFilter reportFilter)
		{
			// The editor always gets a model; clearing shows a fresh default filter.
			if (reportFilter == null)
			{
				reportFilter = new ReportFilter();
			}

			if (this.ReportFilter != null)
			{
				this.ReportFilter.Model = reportFilter;
				this.ReportFilter.SetModel(reportFilter);
			}
			else
			{
				this.ReportFilter = new ReportFilterViewModel(reportFilter, true);
			}
		}

		private void UpdateFilterCells(ReportFilter filter)
		{
			// The list is cleared and refilled in place, so bindings to the same collection see
			// the update.
			FilterCells.Clear();

			if (filter != null)
			{
				FilterCells.AddRange(CreateFilterCells(filter));
			}
		}

		#endregion

		/// <summary>
		/// The setter raises no change notification; the value may be null after a reset.
		/// </summary>
		public ReportFilter ActiveFilter
		{
			get => activeFilter;
			private set
			{
				activeFilter = value;
			}
		}

		public string ActiveFilterFilePath => ActiveFileFilter?.FileName;

		#region Methods

		private ReportFiltersStateInfo GetFiltersStateInfo()
		{
			if (filtersStateInfo == null)
			{
				filtersStateInfo = new ReportFiltersStateInfo();
			}

			// File names are taken in the recent list's current order.
			filtersStateInfo.LastFiltersFiles = LastFiltersDialog.LastFilters.Select(x => x.Model.FileName).ToList();
			// Saved only when no file is active and the filter narrows the hands. So on restore
			// the constructor prefers the file, and a filter that hits all hands is stored as
			// null.
			filtersStateInfo.CustomFilter = ActiveFileFilter == null && ActiveFilter != null && !ActiveFilter.HitsAllHands() ? ActiveFilter : null;
			filtersStateInfo.ActiveFilterFile = ActiveFilterFilePath;

			return filtersStateInfo;
		}

		/// <summary>
		/// The iterator yields one cell for each setting that differs from a new ReportFilter: hand
		/// settings first, then action filter cells, then tournament settings. Each cell carries a
		/// label and an action that puts that one setting back to its default on a given filter;
		/// RemoveFilterCell uses that action.
		/// </summary>
		private IEnumerable<ReportFilterCellViewModel> CreateFilterCells(ReportFilter filter)
		{
			var defaultFilter = new ReportFilter();
			var defHandFilter = defaultFilter.ReportHandDataFilter;
			var defTrnyFilter = defaultFilter.TournamentInfoFilter;

			var handFilter = filter.ReportHandDataFilter;
			var trnyFilter = filter.TournamentInfoFilter;

			if (handFilter.Room != defHandFilter.Room)
			{
				yield return new ReportFilterCellViewModel($"{Poker.Room}: {handFilter.Room.Value.FullName()}", x => x.ReportHandDataFilter.Room = defHandFilter.Room);
			}

			// Range settings get a cell only when Overlaps with the default range is false.
			if (!handFilter.FishCount.Overlaps(defHandFilter.FishCount))
			{
				yield return new ReportFilterCellViewModel($"{Poker.FishCount}: {handFilter.FishCount.ToStringRounded()}", x => x.ReportHandDataFilter.FishCount = defHandFilter.FishCount);
			}

			if (!handFilter.BbAmount.Overlaps(defHandFilter.BbAmount))
			{
				yield return new ReportFilterCellViewModel($"{Poker.BigBlindSize}: {handFilter.BbAmount.ToStringRounded()}", x => x.ReportHandDataFilter.BbAmount = defHandFilter.BbAmount);
			}

			if (!handFilter.PlayersInHand.Overlaps(defHandFilter.PlayersInHand))
			{
				yield return new ReportFilterCellViewModel($"{Poker.PlayersInHand}: {handFilter.PlayersInHand.ToStringRounded()}", x => x.ReportHandDataFilter.PlayersInHand = defHandFilter.PlayersInHand);
			}

			if (!handFilter.TableSize.Overlaps(defHandFilter.TableSize))
			{
				yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {handFilter.TableSize.ToStringRounded()}", x => x.ReportHandDataFilter.TableSize = defHandFilter.TableSize);
			}

			if (!handFilter.InitialStacksize.Overlaps(defHandFilter.InitialStacksize))
			{
				yield return new ReportFilterCellViewModel($"{Properties.PopupHudEditor.InitialStacksize}: {handFilter.InitialStacksize.ToStringRounded()}", x => x.ReportHandDataFilter.InitialStacksize = defHandFilter.InitialStacksize);
			}

			if (handFilter.DistanceToFish != null)
			{
				yield return new ReportFilterCellViewModel($"{Poker.DistanceToFish}: {handFilter.DistanceToFish}", x => x.ReportHandDataFilter.DistanceToFish = null);
			}

			if (!handFilter.MaxFishVpip.Overlaps(defHandFilter.MaxFishVpip))
			{
				yield return new ReportFilterCellViewModel($"{Poker.FishVpip}: {handFilter.MaxFishVpip.ToStringRounded()}", x => x.ReportHandDataFilter.MaxFishVpip = defHandFilter.MaxFishVpip);
			}

			if (!handFilter.CurrentSessionLengthMinutes.Overlaps(defHandFilter.CurrentSessionLengthMinutes))
			{
				yield return new ReportFilterCellViewModel($"{Poker.CurrentSessionLengthMinutes}: {handFilter.CurrentSessionLengthMinutes.ToStringRounded()}", x => x.ReportHandDataFilter.CurrentSessionLengthMinutes = defHandFilter.CurrentSessionLengthMinutes);
			}

			// The hour window is shown when either bound is non-zero; for example, 8 and 17
			// display as 08:00-17:00. Clearing sets both bounds back to 0.
			if (handFilter.DatePlayedHourLeft != 0 || handFilter.DatePlayedHourRight != 0)
			{
				yield return new ReportFilterCellViewModel($"{Poker.DateTimeHourPlayed}: {handFilter.DatePlayedHourLeft:00}:00-{handFilter.DatePlayedHourRight:00}:00", x =>
				{
					x.ReportHandDataFilter.DatePlayedHourLeft = 0;
					x.ReportHandDataFilter.DatePlayedHourRight = 0;
				});
			}

			if (handFilter.IsZoom)
			{
				yield return new ReportFilterCellViewModel(Poker.IsZoom, x => x.ReportHandDataFilter.IsZoom = false);
			}

			if (handFilter.IsCap)
			{
				yield return new ReportFilterCellViewModel(Poker.IsCap, x => x.ReportHandDataFilter.IsCap = false);
			}

			if (handFilter.IsRegularTable)
			{
				yield return new ReportFilterCellViewModel(Poker.RegularTable, x => x.ReportHandDataFilter.IsRegularTable = false);
			}

			if (handFilter.IsLimit)
			{
				yield return new ReportFilterCellViewModel(Poker.IsLimit, x => x.ReportHandDataFilter.IsLimit = false);
			}

			if (handFilter.IsPotLimit)
			{
				yield return new ReportFilterCellViewModel(Poker.IsPotLimit, x => x.ReportHandDataFilter.IsPotLimit = false);
			}

			if (handFilter.IsNoLimit)
			{
				yield return new ReportFilterCellViewModel(Poker.IsNoLimit, x => x.ReportHandDataFilter.IsNoLimit = false);
			}

			if (handFilter.IsHoldem)
			{
				yield return new ReportFilterCellViewModel(Poker.IsHoldem, x => x.ReportHandDataFilter.IsHoldem = false);
			}

			if (handFilter.IsOmaha)
			{
				yield return new ReportFilterCellViewModel(Poker.IsOmaha, x => x.ReportHandDataFilter.IsOmaha = false);
			}

			if (!filter.IsRebuysRangeDefault)
			{
				yield return new ReportFilterCellViewModel($"{Poker.Rebuys}: {filter.RebuysRange.ToStringRounded()}", x => x.RebuysRange = defaultFilter.RebuysRange);
			}

			if (handFilter.WentToShowdown != null)
			{
				yield return new ReportFilterCellViewModel($"{Poker.WentToShowdown}: {handFilter.WentToShowdown.Value}", x => x.ReportHandDataFilter.WentToShowdown = null);
			}

			if (handFilter.SomeonePostedBlindsOutOfQueue)
			{
				yield return new ReportFilterCellViewModel(Poker.BlindPostersOutOfQueue, x => x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false);
			}

			if (handFilter.WonHand)
			{
				yield return new ReportFilterCellViewModel(Poker.WonHand, x => x.ReportHandDataFilter.WonHand = false);
			}

			if (handFilter.IsInPositionFlop)
			{
				yield return new ReportFilterCellViewModel(Poker.IsInPositionFlop, x => x.ReportHandDataFilter.IsInPositionFlop = false);
			}

			if (handFilter.IsOutOfPositionFlop)
			{
				yield return new ReportFilterCellViewModel(Poker.IsOutOfPositionOnFlop, x => x.ReportHandDataFilter.IsOutOfPositionFlop = false);
			}

			if (handFilter.PlayerPositions != defHandFilter.PlayerPositions)
			{
				yield return new ReportFilterCellViewModel($"{Poker.Positions}: {handFilter.PlayerPositions.GetDescription()}", x => x.ReportHandDataFilter.PlayerPositions = defHandFilter.PlayerPositions);
			}

			if (handFilter.PositionsOfFirstRaiser != defHandFilter.PositionsOfFirstRaiser)
			{
				yield return new ReportFilterCellViewModel($"{Poker.FirstRaiserPositionLower}: {handFilter.PositionsOfFirstRaiser.GetDescription()}", x => x.ReportHandDataFilter.PositionsOfFirstRaiser = defHandFilter.PositionsOfFirstRaiser);
			}

			if (handFilter.PreflopRange != null)
			{
				if (!handFilter.PreflopRange.IsEmpty)
				{
					// Only a non-empty range gets a cell, and its text is passed through
					// CutOverflow(50) before display.
					yield return new ReportFilterCellViewModel(handFilter.PreflopRange.ToRangeString().CutOverflow(50), x => x.ReportHandDataFilter.PreflopRange = null);
				}
			}

			// Action cells are built by the editor's ActionFilter view model from the filter's own
			// ActionFilter model.
			foreach (var cell in this.ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(handFilter.ActionFilter))
			{
				yield return cell;
			}

			if (trnyFilter.BuyIn.Overlaps(defTrnyFilter.BuyIn) == false)
			{
				yield return new ReportFilterCellViewModel($"{Poker.BuyIn}: {trnyFilter.BuyIn.ToStringRounded()}", x => x.TournamentInfoFilter.BuyIn = defTrnyFilter.BuyIn);
			}

			// This Room cell is labelled the same as the hand-data Room cell but resets the
			// tournament room.
			if (trnyFilter.Room != defTrnyFilter.Room)
			{
				yield return new ReportFilterCellViewModel($"{Poker.Room}: {trnyFilter.Room.Value.FullName()}", x => x.TournamentInfoFilter.Room = defTrnyFilter.Room);
			}

			if (trnyFilter.InitialStacksizeInBb.Overlaps(defTrnyFilter.InitialStacksizeInBb) == false)
			{
				yield return new ReportFilterCellViewModel($"{Poker.InitialTrnyStacksizeInBb}: {trnyFilter.InitialStacksizeInBb.ToStringRounded()}", x => x.TournamentInfoFilter.InitialStacksizeInBb = defTrnyFilter.InitialStacksizeInBb);
			}

			if (trnyFilter.TotalPlayers.Overlaps(defTrnyFilter.TotalPlayers) == false)
			{
				yield return new ReportFilterCellViewModel($"{Poker.TotalPlayerInTrny}: {trnyFilter.TotalPlayers.ToStringRounded()}", x => x.TournamentInfoFilter.TotalPlayers = defTrnyFilter.TotalPlayers);
			}

			if (trnyFilter.TableSize.Overlaps(defTrnyFilter.TableSize) == false)
			{
				yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {trnyFilter.TableSize.ToStringRounded()}", x => x.TournamentInfoFilter.TableSize = defTrnyFilter.TableSize);
			}

			if (trnyFilter.HasBounty)
			{
				yield return new ReportFilterCellViewModel(Poker.HasBounty, x => x.TournamentInfoFilter.HasBounty = false);
			}
		}

		private void OnFileFilterChanged(ReportFilterFileInfo reportFileFilter)
		{
			//If state of file filter was changed just apply new file filter
			if (reportFileFilter != null && reportFileFilter == ActiveFileFilter)
			{
				ReapplyActiveFileFilter();
			}
		}

		#endregion
	}
}
