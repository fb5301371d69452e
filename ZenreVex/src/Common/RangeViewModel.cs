/*
 * Edits a range through Left and Right properties, copied from the model on SetModel and written
 * back on GetModel. Each setter records the old value on the undo manager before notifying.
 * SetModel writes the fields directly, so loading a model leaves no undo entries and raises no
 * change notifications.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    // Editor of a range. DefaultValue is the range that sets no condition (0 to infinity unless
    // given); with an undo manager each change of a bound can be undone.
    public class RangeViewModel : ViewModelBase<Range>
    {
        private readonly UndoRedoManager _undo;
        private double _left;
        private double _right;
        private bool _isRightInfinityPossible = true;

        /// <summary>
        /// The base does not set the model, so SetModel runs only after DefaultValue and the undo
        /// manager are in place.
        /// </summary>
        public RangeViewModel(Range model, Range defaultValue = null, UndoRedoManager undo = null, object parent = null)
            : base(model, false, parent)
        {
            DefaultValue = defaultValue ?? Range.ZeroToInfInstance;
            _undo = undo;
            // A null model is replaced by a copy of the default, so editing never changes
            // DefaultValue itself.
            SetModel(model ?? DefaultValue.Clone());
        }

        public Range DefaultValue { get; }

        public override void SetModel(Range model)
        {
            base.SetModel(model);
            _left = model.Left;
            _right = model.Right;
        }

        public override Range GetModel(Range model)
        {
            model.Left = Left;
            model.Right = Right;
            return model;
        }

        public double Left
        {
            get { return _left; }
            set
            {
                double old = _left;
                _left = value;
                // The undo step sets the old value back through this same setter: changing 2 to 5
                // records a step that sets 2.
                _undo?.Push(new UndoRedoOperation<RangeViewModel>(x => x.Left = old), this, "Range.Left");
                RaisePropertyChanged();
            }
        }

        public double Right
        {
            get { return _right; }
            set
            {
                double old = _right;
                _right = value;
                _undo?.Push(new UndoRedoOperation<RangeViewModel>(x => x.Right = old), this, "Range.Right");
                RaisePropertyChanged();
            }
        }

        // Whether the editor offers an open upper end.
        public bool IsRightInfinityPossible
        {
            get { return _isRightInfinityPossible; }
            set
            {
                _isRightInfinityPossible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns this so it can be chained onto the constructor.
        /// </summary>
        public RangeViewModel DisableRightInfinity()
        {
            IsRightInfinityPossible = false;
            return this;
        }
    }
}
