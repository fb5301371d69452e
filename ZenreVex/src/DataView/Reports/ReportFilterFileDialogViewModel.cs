/*
 * Loads report filter files picked in an open dialog and writes the active filter to a picked
 * file, telling listeners through events. The active filter and its file come from the provider
 * given at construction. A second class keeps the ten most recently used filter files, newest
 * first, and updates that list through its handlers, which take the same arguments these events
 * carry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Common;
using Microsoft.Win32;

namespace ZenreVex.DataView.Reports
{
    // Opens filter files and saves the filter in use as a file.
    public class ReportFilterFileDialogViewModel
    {
        private const string FileFilter = "Report filters (*.reportfilter)|*.reportfilter";

        private readonly IActiveReportFilterProvider _provider;

        public ReportFilterFileDialogViewModel(IActiveReportFilterProvider provider)
        {
            _provider = provider;
        }

        public event Action<List<ReportFilterFileInfo>> FiltersLoaded;

        public event Action<ReportFilterSavedAsEventArgs> FilterSavedAs;

        public event Action<ReportFilterFileInfo> FileFilterChanged;

        public static string FiltersDirectory => Path.Combine(DirectoryHelper.DataDirectory, "ReportFilters");

        /// <summary>
        /// A new command object is built each time this property is read.
        /// </summary>
        public ICommand OpenCommand => new RelayCommand(() =>
        {
            // Several files can be picked at once, and they all go through Open together.
            var dialog = new OpenFileDialog { Filter = FileFilter, Multiselect = true, InitialDirectory = FiltersDirectory };
            if (dialog.ShowDialog() == true)
                Open(dialog.FileNames);
        });

        /// <summary>
        /// The folder is created before the dialog so the dialog can open in it. The command is
        /// disabled while there is no active filter, which SaveAs needs.
        /// </summary>
        public ICommand SaveAsCommand => new RelayCommand(() =>
        {
            DirectoryHelper.CreateIfNotExists(FiltersDirectory);
            var dialog = new SaveFileDialog { Filter = FileFilter, InitialDirectory = FiltersDirectory };
            if (dialog.ShowDialog() == true)
                SaveAs(dialog.FileName);
        }, () => _provider.ActiveFilter != null);

        // The file in use is read again in place; the others are handed on as loaded.
        public void Open(IEnumerable<string> fileNames)
        {
            var loaded = new List<ReportFilterFileInfo>();
            foreach (var fileName in fileNames)
            {
                // Files that fail to load come back null and are skipped without notice.
                var file = ReportFilterFileInfo.Load(fileName);
                if (file == null)
                    continue;
                var active = _provider.ActiveFileFilter;
                if (active != null && active.FileName == fileName)
                {
                    // Only the filter of the active file object is replaced, so everything holding
                    // that object sees the new filter.
                    active.Filter = file.Filter;
                    FileFilterChanged?.Invoke(active);
                }
                else
                    loaded.Add(file);
            }

            // Raised once, after all the files, even when the list is empty.
            FiltersLoaded?.Invoke(loaded);
        }

        public void SaveAs(string fileName)
        {
            // A proto copy of the filter is saved, so later edits to the active filter don't
            // change the saved object.
            var file = new ReportFilterFileInfo { Filter = _provider.ActiveFilter.CloneByProto(), FileName = fileName };
            file.Save();
            // The previous path is read from the provider after the save, so listeners can tell
            // which file was in use before.
            FilterSavedAs?.Invoke(new ReportFilterSavedAsEventArgs { NewPath = fileName, PreviousPath = _provider.ActiveFilterFilePath, ReportFilterFileInfo = file });
        }
    }

    // The filter files used last, the latest first; picking one applies it.
    public class ReportLastFiltersDialogViewModel
    {
        private const int MaxCount = 10;

        public ReportLastFiltersDialogViewModel(IEnumerable<string> fileNames)
        {
            LastFilters = new ObservableCollection<ViewModelBase<ReportFilterFileInfo>>(
                fileNames.Select(ReportFilterFileInfo.Load).Where(x => x != null).Select(x => new ViewModelBase<ReportFilterFileInfo>(x)));
            SelectCommand = new RelayCommand<ViewModelBase<ReportFilterFileInfo>>(x => FileFilterSelected?.Invoke(x.Model));
        }

        public event Action<ReportFilterFileInfo> FileFilterSelected;

        public ObservableCollection<ViewModelBase<ReportFilterFileInfo>> LastFilters { get; }

        public ICommand SelectCommand { get; }

        public void HandleActiveFilterSwitched(ReportFilterFileInfo file)
        {
            if (file != null)
                PutFirst(file, file.FileName);
        }

        public void HandleFiltersLoaded(List<ReportFilterFileInfo> files)
        {
            // Walked in reverse so the first loaded file ends on top: loading a, b, c leaves a, b,
            // c at the head of the list.
            foreach (var file in Enumerable.Reverse(files))
                PutFirst(file, file.FileName);
        }

        public void HandleFilterFileNameChanged(ReportFilterFileInfo file, string previousPath)
        {
            PutFirst(file, previousPath);
        }

        // In place of the entries of the file and of the given path.
        private void PutFirst(ReportFilterFileInfo file, string path)
        {
            // Removes both the entry for the old path and any entry already holding the file's
            // name, so a renamed or re-opened file appears only once.
            foreach (var entry in LastFilters.Where(x => x.Model.FileName == path || x.Model.FileName == file.FileName).ToList())
                LastFilters.Remove(entry);
            LastFilters.Insert(0, new ViewModelBase<ReportFilterFileInfo>(file));
            // Trims from the tail, dropping the oldest entries past ten.
            while (LastFilters.Count > MaxCount)
                LastFilters.RemoveAt(MaxCount);
        }
    }
}
