/*
 * Wraps a built report for display and loads it lazily. Selecting it, or resetting IsLoaded while
 * it is selected, runs Load. Load fetches the data from the database service if it is not present
 * yet. It then builds the view data and context that the statistics view binds to, and marks
 * itself loaded.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    // A built report as shown: its stored data is read when it is first selected, and again
    // after IsLoaded is reset.
    public class RangeReportResultViewModel : ObservableObject
    {
        private bool _isSelected;
        private bool _isLoaded;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
        }

        public RangeReportResult Result { get; }

        // A custom filter report shows its one stat in detail; others show the pages of a popup.
        public bool IsCustomStatMode => Result.Header.Report.IsCustomFilterReport;

        public StatisticsViewData StatisticsViewData { get; private set; }

        public StatisticsViewContext StatisticsViewContext { get; private set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged();
                // Only a selected result that is not loaded loads, so results that are never
                // selected never read their data.
                if (value && !IsLoaded)
                    Load();
            }
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                _isLoaded = value;
                RaisePropertyChanged();
                // Resetting IsLoaded on the selected result reloads it at once. Load then sets it
                // back to true, which does not load again.
                if (!value && IsSelected)
                    Load();
            }
        }

        private void Load()
        {
            var report = Result.Header.Report;
            // Data already present is reused: a reload rebuilds the view objects from it and reads
            // from the database only when Data is null.
            if (Result.Data == null)
                Result.Data = Workflow.Get<IRangeResearchDbService>().GetReportData(report.Id, report.GameTypeOptionId, null);
            // When the service returns nothing, an empty GameTypeStatData shows the report with no
            // hands.
            var data = Result.Data?.Data ?? new GameTypeStatData();
            StatisticsViewData = new StatisticsViewData
            {
                GameTypeOption = ConfigGameTypes.I.FindGameType(report.GameTypeOptionId),
                HandsCount = data.HandsCount,
                GameTypeStatData = data,
                StatData = IsCustomStatMode ? data.GetStatData(report.CustomFilter.Id) ?? new StatData() : null
            };
            // The custom popup, or the report's popup profile.
            StatisticsViewContext = new StatisticsViewContext
            {
                IsRangeResearchReport = true,
                PopupProfile = report.IsCustomPopupReport ? new PopupProfile { Popup = report.CustomPopup }
                    : report.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault()
            };
            // Both properties have private setters that do not notify, so they are raised here
            // before IsLoaded is set.
            RaisePropertyChanged(nameof(StatisticsViewData));
            RaisePropertyChanged(nameof(StatisticsViewContext));
            IsLoaded = true;
        }
    }
}
