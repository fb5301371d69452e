using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common.ViewModels
{
    // A list of filters the user adds to from the saved ones and removes from.
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>
    {
        public FiltersListViewModel(List<Filter> filters) : base(filters, null, x => new MultiEntityViewModel<Filter>(x))
        {
            RemoveCommand = new RelayCommand<MultiEntityViewModel<Filter>>(x => Items.Remove(x));
        }

        public List<Filter> AllFilters => Workflow.Get<Repository<Filter>>().ListObjects;

        // Set by the choice of a filter to add; it stays unselected.
        public Filter FilterToAdd
        {
            get { return null; }
            set
            {
                if (value != null && !Items.Any(x => x.Model == value))
                    Items.Add(new MultiEntityViewModel<Filter>(value));
                RaisePropertyChanged();
            }
        }

        public RelayCommand<MultiEntityViewModel<Filter>> RemoveCommand { get; }
    }
}
