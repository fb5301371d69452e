/*
 * Lists the stored range reports and keeps one open in OpenedReport. A new report is saved and
 * opened at once. Opening a report hooks its popup profile changes, so the last choice is saved in
 * the config and used by the next new report. Deleting removes the stored result, the repository
 * entry and the list item, and closes the report if it was open.
 */
using System.Collections.ObjectModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    // The range research window: the stored reports (new, open, delete) and the one open.
    public class RangeResearchViewModel : ObservableObject
    {
        private RangeReport _selectedReport;
        private RangeReportViewModel _openedReport;

        /// <summary>
        /// Filled once from the repository when this view model is created; afterwards only
        /// NewReport and DeleteReport change it.
        /// </summary>
        public ObservableCollection<RangeReport> Reports { get; } = new ObservableCollection<RangeReport>(Workflow.Get<Repository<RangeReport>>().ListObjects);

        public string NewReportName { get; set; } = "Report";

        public RangeReport SelectedReport
        {
            get => _selectedReport;
            set
            {
                _selectedReport = value;
                RaisePropertyChanged();
            }
        }

        public RangeReportViewModel OpenedReport
        {
            get => _openedReport;
            private set
            {
                _openedReport = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A new command on each read. It is enabled only for a name that is not blank.
        /// </summary>
        public RelayCommand NewCommand => new RelayCommand(NewReport, () => !string.IsNullOrWhiteSpace(NewReportName));

        public RelayCommand OpenCommand => new RelayCommand(() => OpenReport(SelectedReport), () => SelectedReport != null);

        public RelayCommand DeleteCommand => new RelayCommand(DeleteReport, () => SelectedReport != null);

        // A new report shows its players in the popup profile chosen last.
        public void NewReport()
        {
            // Saved with a fresh unique Id before it is listed and selected.
            var report = new RangeReport { Id = IdHelper.GenerateUniqueId(), Name = NewReportName, PopupProfileId = ConfigRangeResearch.I.ReportPopupProfileId }.SaveEntity();
            Reports.Add(report);
            SelectedReport = report;
            OpenReport(report);
        }

        public void OpenReport(RangeReport report)
        {
            OpenedReport = new RangeReportViewModel(report);
            // Attached to each opened report. A profile cleared to null is stored as 0.
            OpenedReport.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(RangeReportViewModel.PopupProfile))
                    return;
                ConfigRangeResearch.I.ReportPopupProfileId = ((RangeReportViewModel)s).PopupProfile?.Id ?? 0;
                ConfigRangeResearch.I.Save();
            };
        }

        // The report goes with its stored result.
        public void DeleteReport()
        {
            // Relies on SelectedReport being set, as DeleteCommand requires. The stored result
            // goes before the entity.
            var report = SelectedReport;
            Workflow.Get<IRangeResearchDbService>().DeleteReport(report.Id);
            Workflow.Get<Repository<RangeReport>>().DeleteObject(report);
            Reports.Remove(report);
            // Compared by reference with the open report's model.
            if (OpenedReport?.Model == report)
                OpenedReport = null;
        }
    }
}
