using Common;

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

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged();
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
                if (!value && IsSelected)
                    Load();
            }
        }

        private void Load()
        {
            var report = Result.Header.Report;
            if (Result.Data == null)
                Result.Data = Workflow.Get<IRangeResearchDbService>().GetReportData(report.Id, report.GameTypeOptionId, null);
            IsLoaded = true;
        }
    }
}
