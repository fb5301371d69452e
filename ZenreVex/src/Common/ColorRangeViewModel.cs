/*
 * Edits one ColorRange through a colour picker and a range view model built from it, and writes
 * both back on GetModel.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    // One colour range: a change of its range or colour is told through PropertyChanged.
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        private ColorPickerViewModel _colorPicker;
        private RangeViewModel _range;

        public ColorRangeViewModel(ColorRange model)
            : base(model)
        {
        }

        public override void SetModel(ColorRange model)
        {
            // Fresh view models are made each time, so anyone subscribed to the old picker or
            // range must attach again after the PropertyChanged.
            ColorPicker = new ColorPickerViewModel(model.Color);
            Range = new RangeViewModel(model.Range);
        }

        public override ColorRange GetModel(ColorRange model)
        {
            // Writes into the given model and returns that same instance.
            model.Color = ColorPicker.SelectedColor;
            model.Range = Range.GetModel();
            return model;
        }

        public ColorPickerViewModel ColorPicker
        {
            get => _colorPicker;
            set
            {
                _colorPicker = value;
                RaisePropertyChanged(nameof(ColorPicker));
            }
        }

        public RangeViewModel Range
        {
            get => _range;
            set
            {
                _range = value;
                RaisePropertyChanged(nameof(Range));
            }
        }
    }
}
