/*
 * Builds one selectable item per room in RoomsHelper.AllRooms, ticked when the model lists that
 * room, and returns the ticked rooms from GetModel. Every item's change event sets
 * WasSelectionChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    // The rooms of a condition: one check box per room.
    public class RoomsDialogViewModel : ViewModelBase<List<Rooms>>
    {
        public RoomsDialogViewModel(List<Rooms> selected, bool setModel, object parent) : base(selected, setModel, parent)
        {
        }

        public List<RoomsDialogItem> Rooms { get; private set; }

        // Whether the user changed the choice since SetModel.
        public bool WasSelectionChanged { get; private set; }

        public override void SetModel(List<Rooms> model)
        {
            base.SetModel(model);
            // Rebuilt on each call; a room in the model that is not in AllRooms is dropped.
            Rooms = RoomsHelper.AllRooms.Select(x => new RoomsDialogItem { Room = x, IsSelected = model.Contains(x) }).ToList();
            Rooms.ForEach(x => x.PropertyChanged += (sender, e) => WasSelectionChanged = true);
            // Clears the flag left from an earlier model. The initial ticks were set before any
            // handler was attached, so they never raised it.
            WasSelectionChanged = false;
            RaisePropertyChanged(nameof(Rooms));
        }

        public override List<Rooms> GetModel(List<Rooms> model)
        {
            // Returns a new list in AllRooms order, and the list passed in is not used.
            return Rooms.Where(x => x.IsSelected).Select(x => x.Room).ToList();
        }
    }

    public class RoomsDialogItem : ObservableObject
    {
        private bool _isSelected;

        public Rooms Room { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged();
            }
        }
    }
}
