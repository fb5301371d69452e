/*
 * Editor view model of a border. SetModel copies the brush and edge value into bindable
 * properties, GetModel writes them back into a model it is given, and each setter raises
 * PropertyChanged so the view follows.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>
    {
        private string _borderBrush;
        private double _edgeValue;

        // An item saved without a border gets the default one.
        public BorderOptionsViewModel(BorderOptions model) : base(model ?? new BorderOptions())
        {
        }

        public override void SetModel(BorderOptions model)
        {
            base.SetModel(model);
            BorderBrush = model.BorderBrush;
            EdgeValue = model.EdgeValue;
        }

        /// <summary>
        /// Writes into the object passed in and returns it, so the caller decides whether that
        /// object is the stored model or a copy.
        /// </summary>
        public override BorderOptions GetModel(BorderOptions model)
        {
            model.BorderBrush = BorderBrush;
            model.EdgeValue = EdgeValue;
            return model;
        }

        public string BorderBrush
        {
            get { return _borderBrush; }
            set
            {
                _borderBrush = value;
                RaisePropertyChanged();
            }
        }

        public double EdgeValue
        {
            get { return _edgeValue; }
            set
            {
                _edgeValue = value;
                RaisePropertyChanged();
            }
        }
    }
}
