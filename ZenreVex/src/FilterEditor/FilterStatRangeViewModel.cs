/*
 * Wraps a FilterStatRange for editing. SetModel copies the filter id and a clone of the range into
 * bindable properties, and GetModel writes them back into a given model.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    // Editor of a step's condition on a stat of the acting player.
    public class FilterStatRangeViewModel : ViewModelBase<FilterStatRange>
    {
        private int _filterId;
        private RangeViewModel _range;

        public FilterStatRangeViewModel(FilterStatRange model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public override void SetModel(FilterStatRange model)
        {
            base.SetModel(model);
            FilterId = model.FilterId;
            // Cloning keeps edits off the model's own range until GetModel copies them back.
            Range = new RangeViewModel(model.Range.Clone());
        }

        public override FilterStatRange GetModel(FilterStatRange model)
        {
            // Fills and returns the passed model rather than creating a new one.
            model.FilterId = FilterId;
            model.Range = Range.GetModel();
            return model;
        }

        public int FilterId
        {
            get { return _filterId; }
            set
            {
                _filterId = value;
                RaisePropertyChanged();
            }
        }

        public RangeViewModel Range
        {
            get { return _range; }
            set
            {
                _range = value;
                RaisePropertyChanged();
            }
        }
    }
}
