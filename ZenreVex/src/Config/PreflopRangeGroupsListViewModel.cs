/*
 * Keeps an editable copy of the preflop hand groups for the settings UI. SetModel builds fresh
 * group objects carrying each group's Name and Hands and raises a change notification for Items.
 * The add and remove commands then change only that collection, and GetModel hands back whatever
 * it holds at that moment.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    // The preflop hand groups whose action profit the charts show; edits go to copies of the
    // groups until GetModel.
    public class PreflopRangeGroupsListViewModel : ViewModelBase<List<PreflopRangeGroup>>
    {
        public PreflopRangeGroupsListViewModel(List<PreflopRangeGroup> model)
            : base(model)
        {
            // A new group is named from the current count, so a list of two groups gets "Group 3".
            AddCommand = new RelayCommand(() => Items.Add(new PreflopRangeGroup { Name = "Group " + (Items.Count + 1) }));
            RemoveCommand = new RelayCommand<PreflopRangeGroup>(x => Items.Remove(x));
        }

        public ObservableCollection<PreflopRangeGroup> Items { get; private set; }

        public ICommand AddCommand { get; }

        public ICommand RemoveCommand { get; }

        public override void SetModel(List<PreflopRangeGroup> model)
        {
            // Each group is rebuilt with the same Name and the same Hands value, so renaming a
            // group here leaves the passed-in objects untouched.
            Items = new ObservableCollection<PreflopRangeGroup>(model.Select(x => new PreflopRangeGroup { Name = x.Name, Hands = x.Hands }));
            RaisePropertyChanged(nameof(Items));
        }

        public override List<PreflopRangeGroup> GetModel(List<PreflopRangeGroup> model)
        {
            // The model argument is ignored; the result is always the current Items, in their
            // on-screen order.
            return Items.ToList();
        }
    }
}
