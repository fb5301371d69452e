/*
 * Backs a date-range dialog for reports. SetModel copies a ReportDateRange into bindable
 * properties, and GetModel builds a new range back from them, parsing the start and end text only
 * in specific-dates mode. Most property changes pass through ViewModel_PropertyChanged, which
 * switches the mode flags and recomputes SelectedDateStart and SelectedDateEnd from GetModel's
 * GetDateRange. Closing the dialog applies the range, and DateRangeChanged fires only when the
 * range differs from LastAppliedDateRange. Cancel restores that last applied range, and the
 * indexer reports date-text format errors to the binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView
{
    public class ReportDateRangeViewModel : ObservableObject, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Baseline for ApplyRange's Equals check and the range Cancel restores; it is replaced
        /// only when an applied range differs from it.
        /// </summary>
        public ReportDateRange LastAppliedDateRange;

        /// <summary>
        /// True only inside SetModel, so loading a model does not flip mode flags (setting
        /// LastDaysCount would otherwise select last-days mode) or recompute the picker range once
        /// per property.
        /// </summary>
        private bool suppressModelChange;

        /// <summary>
        /// Exact pattern used both to format the date text and to parse it back; text that does not
        /// match fails CheckDates and the indexer.
        /// </summary>
        public static string DateFormat = "dd.MM.yyyy";
        /// <summary>
        /// Set while Cancel or Apply closes the dialog, so the IsDialogOpened setter does not run
        /// ApplyRange itself: a second apply, or applying edits that Cancel is discarding.
        /// </summary>
        private bool isCanceled;

        #endregion

        #region Events

        /// <summary>
        /// Raised by ApplyRange with the new range, only when it differs from the last applied one.
        /// </summary>
        public event Action<ReportDateRange> DateRangeChanged;

        #endregion

        // The range is the one last applied; editing a count or a date selects its mode.
        public ReportDateRangeViewModel(ReportDateRange model)
        {
            // Choices 1 to 24 for the hour count and 1 to 31 for the day count.
            AvailableHours = Enumerable.Range(1, 24).ToList();
            AvailableDays = Enumerable.Range(1, 31).ToList();
            LastAppliedDateRange = model;
            SetModel(model);
            // Subscribed after the first SetModel, so the initial load never reaches the handler.
            PropertyChanged += ViewModel_PropertyChanged;
        }

        #region Public API

        public void SetModel(ReportDateRange model)
        {
            suppressModelChange = true;

            AllTime = model.AllTime;
            Today = model.Today;
            Yesterday = model.Yesterday;
            ThisWeek = model.ThisWeek;
            LastWeek = model.LastWeek;
            ThisMonth = model.ThisMonth;
            LastMonth = model.LastMonth;
            ThisYear = model.ThisYear;
            LastYear = model.LastYear;
            IsLastHoursSelected = model.IsLastHoursSelected;
            IsLastDaysSelected = model.IsLastDaysSelected;
            IsSpecificDatesSelected = model.IsSpecificDatesSelected;
            // Counts of zero or less fall back to defaults, so a model with LastDaysCount 0 shows
            // 3 days and one with LastHoursCount 0 shows 12 hours.
            LastHoursCount = model.LastHoursCount > 0 ? model.LastHoursCount : 12;
            LastDaysCount = model.LastDaysCount > 0 ? model.LastDaysCount : 3;
            DateEnds = model.DateEnds.ToString(DateFormat);

            // An unset start (default DateTime) is shown as one month before the end, so the text
            // boxes always hold a parseable, ordered pair.
            if (model.DateStarts.Equals(default(DateTime)))
                DateStarts = model.DateEnds.AddMonths(-1).ToString(DateFormat);
            else
                DateStarts = model.DateStarts.ToString(DateFormat);

            // If GetDateRange returns null, the previous SelectedDateStart and SelectedDateEnd
            // stay as they were.
            SetDatePickerDateRange(model);

            suppressModelChange = false;
        }

        public ReportDateRange GetModel()
        {
            var model = new ReportDateRange()
            {
                AllTime = AllTime,
                Today = Today,
                Yesterday = Yesterday,
                ThisWeek = ThisWeek,
                LastWeek = LastWeek,
                ThisMonth = ThisMonth,
                LastMonth = LastMonth,
                ThisYear = ThisYear,
                LastYear = LastYear,
                IsLastHoursSelected = IsLastHoursSelected,
                IsLastDaysSelected = IsLastDaysSelected,
                IsSpecificDatesSelected = IsSpecificDatesSelected,
                LastHoursCount = LastHoursCount,
                LastDaysCount = LastDaysCount
            };

            // Outside specific-dates mode the start is default and the end is the current time, so
            // any typed dates are dropped. In that mode ParseExact throws FormatException on text
            // that does not match DateFormat, which is why the handler and the IsDialogOpened
            // setter check CheckDates first.
            model.DateStarts = !IsSpecificDatesSelected ? default(DateTime) : 
                DateTime.ParseExact(DateStarts.Trim(), DateFormat, null);
            model.DateEnds = !IsSpecificDatesSelected ? DateTime.Now :
                DateTime.ParseExact(DateEnds.Trim(), DateFormat, null);

            return model;
        }

        public List<int> AvailableHours
        {
            get { return availableHours; }
            set { availableHours = value; }
        }
        public List<int> AvailableDays
        {
            get { return availableDays; }
            set { availableDays = value; }
        }

        /// <summary>
        /// Derived from GetDateRange rather than typed by the user; the handler ignores changes to
        /// it, so setting it there does not loop back into a recompute.
        /// </summary>
        public DateTime SelectedDateStart
        {
            get { return selectedDateStart; }
            set
            {
                selectedDateStart = value;
                RaisePropertyChanged("SelectedDateStart");
            }
        }
        public DateTime SelectedDateEnd
        {
            get { return selectedDateEnd; }
            set
            {
                selectedDateEnd = value;
                RaisePropertyChanged("SelectedDateEnd");
            }
        }

        public bool AllTime
        {
            get { return allTime; }
            set
            {
                allTime = value;
                RaisePropertyChanged("AllTime");
            }
        }
        public bool Today
        {
            get { return today; }
            set
            {
                today = value;
                RaisePropertyChanged("Today");
            }
        }
        public bool Yesterday
        {
            get { return yesterday; }
            set
            {
                yesterday = value;
                RaisePropertyChanged("Yesterday");
            }
        }
        public bool ThisWeek
        {
            get { return thisWeek; }
            set
            {
                thisWeek = value;
                RaisePropertyChanged("ThisWeek");
            }
        }
        public bool LastWeek
        {
            get { return lastWeek; }
            set
            {
                lastWeek = value;
                RaisePropertyChanged("LastWeek");
            }
        }
        public bool ThisMonth
        {
            get { return thisMonth; }
            set
            {
                thisMonth = value;
                RaisePropertyChanged("ThisMonth");
            }
        }
        public bool LastMonth
        {
            get { return lastMonth; }
            set
            {
                lastMonth = value;
                RaisePropertyChanged("LastMonth");
            }
        }
        public bool ThisYear
        {
            get { return thisYear; }
            set
            {
                thisYear = value;
                RaisePropertyChanged("ThisYear");
            }
        }
        public bool LastYear
        {
            get { return lastYear; }
            set
            {
                lastYear = value;
                RaisePropertyChanged("LastYear");
            }
        }
        public bool IsLastHoursSelected
        {
            get { return isLastHoursSelected; }
            set
            {
                isLastHoursSelected = value;
                RaisePropertyChanged("IsLastHoursSelected");
            }
        }
        public bool IsLastDaysSelected
        {
            get { return isLastDaysSelected; }
            set
            {
                isLastDaysSelected = value;
                RaisePropertyChanged("IsLastDaysSelected");
            }
        }
        public bool IsSpecificDatesSelected
        {
            get { return isSpecificDatesSelected; }
            set
            {
                isSpecificDatesSelected = value;
                RaisePropertyChanged("IsSpecificDatesSelected");
            }
        }
        public int LastHoursCount
        {
            get { return lastHoursCount; }
            set
            {
                lastHoursCount = value;
                RaisePropertyChanged("LastHoursCount");
            }
        }
        public int LastDaysCount
        {
            get { return lastDaysCount; }
            set
            {
                lastDaysCount = value;
                RaisePropertyChanged("LastDaysCount");
            }
        }
        public string DateStarts
        {
            get { return dateStarts; }
            set
            {
                dateStarts = value;
                RaisePropertyChanged("DateStarts");
            }
        }
        public string DateEnds
        {
            get { return dateEnds; }
            set
            {
                dateEnds = value;
                RaisePropertyChanged("DateEnds");
            }
        }
        /// <summary>
        /// Raises the change event on every set, but applies only on a real true-to-false
        /// transition.
        /// </summary>
        public bool IsDialogOpened
        {
            get { return isDialogOpened; }
            set
            {
                bool changed = isDialogOpened != value;
                isDialogOpened = value;
                RaisePropertyChanged("IsDialogOpened");

                // Closing the dialog by any route other than Cancel or Apply, such as clicking
                // outside it, applies the edits if they are valid and otherwise leaves them
                // unapplied.
                if (changed && !value && !isCanceled)
                {
                    if (ApplyRangeCommand.CanExecute(null))
                        ApplyRangeCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Each read builds a new command; it can execute in every preset or count mode, and in
        /// specific-dates mode only when CheckDates passes.
        /// </summary>
        public ICommand ApplyRangeCommand
        {
            get { return new RelayCommand(ApplyRange, CanApplyRange); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand(CancelApplyRange); }
        }

        /// <summary>
        /// Goes through GetModel, so in specific-dates mode it throws unless the date text parses.
        /// </summary>
        public void OnSelectedDateChanged()
        {
            SetDatePickerDateRange(GetModel());
        }
        #endregion

        #region Private Methods

        private bool CanApplyRange()
        {
            if (!IsSpecificDatesSelected) return true;

            return CheckDates();
        }

        /// <summary>
        /// Trims like the indexer, so a value padded with spaces can be applied.
        /// </summary>
        private bool CheckDates()
        {
            DateTime dStart, dEnd;
            // Null text stays null after ?.Trim and makes TryParseExact return false, so the check
            // fails rather than throwing.
            if (!DateTime.TryParseExact(DateStarts?.Trim(), DateFormat, null, System.Globalization.DateTimeStyles.None, out dStart))
            {
                return false;
            }
            if (!DateTime.TryParseExact(DateEnds?.Trim(), DateFormat, null, System.Globalization.DateTimeStyles.None, out dEnd))
            {
                return false;
            }

            // Equal dates pass because the comparison is inclusive; a start after the end fails
            // and disables Apply.
            return dStart <= dEnd;
        }

        private void SetDatePickerDateRange(ReportDateRange reportDateRange)
        {
            var dateRange = reportDateRange.GetDateRange();

            if (dateRange != null)
            {
                SelectedDateStart = dateRange.StartDate;
                SelectedDateEnd = dateRange.EndDate;
            }
        }

        /// <summary>
        /// The order matters: isCanceled must be set before closing so the setter skips applying,
        /// and SetModel then reloads the last applied range with the handler suppressed.
        /// </summary>
        private void CancelApplyRange()
        {
            isCanceled = true;
            IsDialogOpened = false;
            SetModel(LastAppliedDateRange);
            isCanceled = false;
        }

        /// <summary>
        /// isCanceled blocks the IsDialogOpened setter from calling ApplyRange again when this
        /// method closes the dialog.
        /// </summary>
        private void ApplyRange()
        {
            isCanceled = true;
            ReportDateRange newDateRange = GetModel();
            // When the ranges are equal no event fires, but the dialog still closes.
            if (!LastAppliedDateRange.Equals(newDateRange))
            {
                LastAppliedDateRange = newDateRange;
                DateRangeChanged?.Invoke(newDateRange);
            }
            IsDialogOpened = false;
            isCanceled = false;
        }

        /// <summary>
        /// Spans under 24 hours also show times; a 12-hour span shows both ends with H:mm, while
        /// exactly 24 hours or more shows dates only.
        /// </summary>
        public override string ToString()
        {
            if ((SelectedDateEnd - SelectedDateStart).TotalHours < 24)
                return String.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy H:mm"),  SelectedDateEnd.ToString("dd.MM.yyyy H:mm"));
            else
                return String.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy"), SelectedDateEnd.ToString("dd.MM.yyyy"));
        }
        #endregion


        /// <summary>
        /// Runs after each property setter while SetModel is not loading a model.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (suppressModelChange)
            {
                return;
            }

            if (e.PropertyName == "LastDaysCount")
                IsLastDaysSelected = true;
            if (e.PropertyName == "LastHoursCount")
                IsLastHoursSelected = true;

            // Text edits in either date box select specific-dates mode, even before the text
            // parses.
            if (e.PropertyName == "DateStarts")
            {
                // The user modified the start/end dates, so change the DateRange to reflect
                // this change. This will happen when the user chooses a date, or when they
                // enter date text directly.
                IsSpecificDatesSelected = true;
            }
            if (e.PropertyName == "DateEnds")
            {
                // The user modified the start/end dates, so change the DateRange to reflect
                // this change. This will happen when the user chooses a date, or when they
                // enter date text directly.
                IsSpecificDatesSelected = true;
            }

            // The picker dates are excluded because this block sets them, and IsDialogOpened
            // changes need no recompute. In specific-dates mode the recompute waits until both
            // dates parse and are ordered, since GetModel would throw otherwise.
            if (e.PropertyName != "SelectedDateStart" && 
                e.PropertyName != "SelectedDateEnd" && 
                e.PropertyName != "IsDialogOpened"
                )
            {
                if (!IsSpecificDatesSelected || CheckDates())
                {
                    OnSelectedDateChanged();
                }
            }
        }

        /// <summary>
        /// Validates only the format of DateStarts and DateEnds and not their order, which
        /// CheckDates enforces instead; every other column reports no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                DateTime d;
                if (columnName == "DateStarts")
                {
                    if (!DateTime.TryParseExact(DateStarts.Trim(), DateFormat, null, System.Globalization.DateTimeStyles.None, out d))
                    {
                        return "Incorrect format";
                    }
                }
                if (columnName == "DateEnds")
                {
                    if (!DateTime.TryParseExact(DateEnds.Trim(), DateFormat, null, System.Globalization.DateTimeStyles.None, out d))
                    {
                        return "Incorrect format";
                    }
                }

                // If there's no error message, return null.
                return null;
            }
        }

        string error;

        /// <summary>
        /// Object-level IDataErrorInfo message; nothing in this class assigns it, so it stays null
        /// unless set from outside.
        /// </summary>
        public string Error
        {
            get { return error; }
            set { error = value; }
        }

        private List<int> availableHours;
        private List<int> availableDays;
        private DateTime selectedDateStart;
        private DateTime selectedDateEnd;
        private bool allTime;
        private bool today;
        private bool yesterday;
        private bool thisWeek;
        private bool lastWeek;
        private bool thisMonth;
        private bool lastMonth;
        private bool thisYear;
        private bool lastYear;
        private bool isLastHoursSelected;
        private bool isLastDaysSelected;
        private bool isSpecificDatesSelected;

        /// <summary>
        /// SetModel gives these positive defaults whenever the model's counts are zero or less.
        /// </summary>
        private int lastHoursCount;
        private int lastDaysCount;
        private string dateStarts;
        private string dateEnds;
        private bool isDialogOpened;
    }
}
