/*
 * Wraps a BaseStatsRange as a hands range and a list of stat ranges, and turns edits anywhere
 * inside them into RangeChanged. SetModel builds both from the model and wires them up; GetModel
 * copies them back into the given model.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.RangeResearch;

namespace ZenreVex.Common.Controls.CustomControls
{
    // Editor of the ranges a report's players lie in: their hands, and stats of chosen filters.
    public class BaseStatsRangeViewModel : ViewModelBase<BaseStatsRange>
    {
        public BaseStatsRangeViewModel(BaseStatsRange model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        // Raised on every edit of a range, and when a stat range is added or removed.
        public event Action<BaseStatsRangeViewModel> RangeChanged;

        public RangeViewModel HandsRange { get; private set; }

        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges { get; private set; }

        public List<Filter> Filters => Workflow.Get<Repository<Filter>>().ListObjects;

        /// <summary>
        /// A new command is made on every read; added items go through NewStatRange, so they are
        /// wired like loaded ones.
        /// </summary>
        public RelayCommand AddStatRangeCommand => new RelayCommand(() => StatRanges.Items.Add(NewStatRange(new FilterStatRange())));

        public RelayCommand<FilterStatRangeViewModel> RemoveStatRangeCommand => new RelayCommand<FilterStatRangeViewModel>(x => StatRanges.Items.Remove(x));

        public override void SetModel(BaseStatsRange model)
        {
            base.SetModel(model);
            // A clone, so edits stay out of the model until GetModel writes them back.
            HandsRange = new RangeViewModel(model.HandsRange.Clone());
            HandsRange.PropertyChanged += (s, e) => RangeChanged?.Invoke(this);
            StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null, NewStatRange);
            // Adds, removes and any other change to the list raise RangeChanged.
            StatRanges.Items.CollectionChanged += (s, e) => RangeChanged?.Invoke(this);
        }

        public override BaseStatsRange GetModel(BaseStatsRange model)
        {
            model.HandsRange = HandsRange.GetModel();
            model.StatRanges = StatRanges.GetModel();
            return model;
        }

        private FilterStatRangeViewModel NewStatRange(FilterStatRange model)
        {
            var statRange = new FilterStatRangeViewModel(model, true, null);
            // Both the item's own properties and its inner Range are watched, since a change in
            // either changes what the range covers.
            statRange.PropertyChanged += (s, e) => RangeChanged?.Invoke(this);
            statRange.Range.PropertyChanged += (s, e) => RangeChanged?.Invoke(this);
            return statRange;
        }
    }
}
