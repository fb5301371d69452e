using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView.Reports
{
    // A report filter kept in a file the user chose.
    public class ReportFilterFileInfo
    {
        public ReportFilter Filter { get; set; }

        public string FileName { get; set; }

        public string Name => Path.GetFileNameWithoutExtension(FileName);

        // Null where the file is missing or unreadable.
        public static ReportFilterFileInfo Load(string fileName)
        {
            var filter = new SaveLoadObjectProto().LoadObject<ReportFilter>(fileName);
            return filter == null ? null : new ReportFilterFileInfo { Filter = filter, FileName = fileName };
        }

        public void Save()
        {
            new SaveLoadObjectProto().SaveObject(FileName, Filter);
        }
    }

    public class ReportFilterSavedAsEventArgs : EventArgs
    {
        public string NewPath { get; set; }

        public string PreviousPath { get; set; }

        public ReportFilterFileInfo ReportFilterFileInfo { get; set; }
    }

    // What the filter bar restores when it is made again: the recent filter files, the file in
    // use, or else the custom filter.
    [ProtoContract]
    public class ReportFiltersStateInfo
    {
        [ProtoMember(1)]
        public List<string> LastFiltersFiles { get; set; } = new List<string>();

        [ProtoMember(2)]
        public ReportFilter CustomFilter { get; set; }

        [ProtoMember(3)]
        public string ActiveFilterFile { get; set; }
    }

    public interface IReportFiltersStateChangedObserver
    {
        void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool isFilterChanged);
    }

    public interface IActiveReportFilterProvider
    {
        ReportFilter ActiveFilter { get; }

        string ActiveFilterFilePath { get; }

        bool IsCustomFilterSelected { get; }

        ReportFilterFileInfo ActiveFileFilter { get; }
    }

    // One chip of the filter bar: a condition of the filter, and how to clear it.
    public class ReportFilterCellViewModel
    {
        public ReportFilterCellViewModel(string text, Action<ReportFilter> clearValueAction)
        {
            Text = text;
            ClearValueAction = clearValueAction;
        }

        public string Text { get; }

        public Action<ReportFilter> ClearValueAction { get; }
    }
}
