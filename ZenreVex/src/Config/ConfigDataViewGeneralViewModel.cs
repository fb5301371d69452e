/*
 * Holds an editable copy of the general data-view settings for binding. SetModel pulls values from
 * a ConfigDataViewGeneral into properties that raise change notifications, and edits go through
 * those setters. GetModel pushes the values back into a model instance. The foreground color sits
 * in a nested ColorPickerViewModel: it is wrapped on the way in and read back through
 * SelectedColor on the way out, so SetModel has to run before GetModel.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    public class ConfigDataViewGeneralViewModel : ConfigViewModelBase<ConfigDataViewGeneral>
    {
        private double _maxValueToDisplayOneDecimal;
        private bool _displayDecimalOnlyForNonStandartStats;
        private bool _display99InsteadOf100;
        private double _oppsFontSize;
        /// <summary>
        /// SetModel replaces this with a new picker on every call rather than updating the existing
        /// one, and the property setter announces the swap.
        /// </summary>
        private ColorPickerViewModel _oppsForegroundBrush;
        private int _maxOppsToShowOpps;
        private double _statOpacityInCaseOfSmallSample;
        private int _maxOppsToEnableStatOpacity;
        private bool _isOpportunitiesInScopes;

        /// <summary>
        /// Passes model, setModel and parent straight to the base class and does no work of its
        /// own; whether SetModel runs during construction is decided there.
        /// </summary>
        public ConfigDataViewGeneralViewModel(ConfigDataViewGeneral model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Copies the model's values through the property setters, so each assignment raises its
        /// own change notification, one after another.
        /// </summary>
        public override void SetModel(ConfigDataViewGeneral model)
        {
            MaxValueToDisplayOneDecimal = model.MaxValueToDisplayOneDecimal;
            Display99InsteadOf100 = model.Display99InsteadOf100;
            OppsFontSize = model.OppsFontSize;

            // A fresh picker is built from the stored brush each time; GetModel later takes the
            // chosen color from its SelectedColor.
            OppsForegroundBrush = new ColorPickerViewModel(model.OppsForegroundBrush);
            MaxOppsToShowOpps = model.MaxOppsToShowOpps;
            StatOpacityInCaseOfSmallSample = model.StatOpacityInCaseOfSmallSample;

            IsOpportunitiesInScopes = model.IsOpportunitiesInScopes;

            MaxOppsToEnableStatOpacity = model.MaxOppsToEnableStatOpacity;
        }

        /// <summary>
        /// Writes the current property values into the given instance and returns that same
        /// instance, so callers can keep using the reference they passed in.
        /// </summary>
        public override ConfigDataViewGeneral GetModel(ConfigDataViewGeneral model)
        {
            model.MaxValueToDisplayOneDecimal = MaxValueToDisplayOneDecimal;
            model.Display99InsteadOf100 = Display99InsteadOf100;
            model.OppsFontSize = OppsFontSize;
            // Throws if OppsForegroundBrush is still null, that is, if SetModel has not run and no
            // picker was assigned some other way.
            model.OppsForegroundBrush = OppsForegroundBrush.SelectedColor;
            model.MaxOppsToShowOpps = MaxOppsToShowOpps;
            model.StatOpacityInCaseOfSmallSample = StatOpacityInCaseOfSmallSample;
            model.MaxOppsToEnableStatOpacity = MaxOppsToEnableStatOpacity;

            model.IsOpportunitiesInScopes = IsOpportunitiesInScopes;


            return model;
        }

        public double MaxValueToDisplayOneDecimal
        {
            get { return _maxValueToDisplayOneDecimal; }
            // The setter raises a notification even when the new value equals the old one, and the
            // string passed must match the property name exactly for bindings to refresh.
            set
            {
                _maxValueToDisplayOneDecimal = value;
                RaisePropertyChanged("MaxValueToDisplayOneDecimal");
            }
        }

        public bool DisplayDecimalOnlyForNonStandartStats
        {
            get { return _displayDecimalOnlyForNonStandartStats; }
            set
            {
                _displayDecimalOnlyForNonStandartStats = value;
                RaisePropertyChanged("DisplayDecimalOnlyForNonStandartStats");
            }
        }

        public bool Display99InsteadOf100
        {
            get { return _display99InsteadOf100; }
            set
            {
                _display99InsteadOf100 = value;
                RaisePropertyChanged("Display99InsteadOf100");
            }
        }

        public double OppsFontSize
        {
            get { return _oppsFontSize; }
            set
            {
                _oppsFontSize = value;
                RaisePropertyChanged("OppsFontSize");
            }
        }

        public ColorPickerViewModel OppsForegroundBrush
        {
            get { return _oppsForegroundBrush; }
            set
            {
                _oppsForegroundBrush = value;
                RaisePropertyChanged("OppsForegroundBrush");
            }
        }

        public int MaxOppsToShowOpps
        {
            get { return _maxOppsToShowOpps; }
            set
            {
                _maxOppsToShowOpps = value;
                RaisePropertyChanged("MaxOppsToShowOpps");
            }
        }

        public double StatOpacityInCaseOfSmallSample
        {
            get { return _statOpacityInCaseOfSmallSample; }
            set
            {
                _statOpacityInCaseOfSmallSample = value;
                RaisePropertyChanged("StatOpacityInCaseOfSmallSample");
            }
        }

        public int MaxOppsToEnableStatOpacity
        {
            get { return _maxOppsToEnableStatOpacity; }
            set
            {
                _maxOppsToEnableStatOpacity = value;
                RaisePropertyChanged("MaxOppsToEnableStatOpacity");
            }
        }

        public bool IsOpportunitiesInScopes
        {
            get { return _isOpportunitiesInScopes; }
            set
            {
                _isOpportunitiesInScopes = value;
                RaisePropertyChanged("IsOpportunitiesInScopes");
            }
        }
    }
}
