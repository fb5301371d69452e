using Common;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    // Editor of a set of seats: this[seat] tells and sets whether the seat is in the set.
    public class PositionsDialogViewModel : ViewModelBase<Positions>
    {
        private Positions _positions;

        public PositionsDialogViewModel(Positions model) : base(model)
        {
        }

        public override void SetModel(Positions model)
        {
            base.SetModel(model);
            _positions = model;
        }

        public override Positions GetModel(Positions model)
        {
            return _positions;
        }

        public bool this[Positions seat]
        {
            get { return (_positions & seat) == seat; }
            set
            {
                _positions = value ? _positions | seat : _positions & ~seat;
                RaisePropertyChanged("Item[]");
            }
        }
    }
}
