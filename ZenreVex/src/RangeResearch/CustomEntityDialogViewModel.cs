/*
 * Holds the entity a report uses as its custom filter or popup, and raises SelectedEntityChanged
 * on every change, including when ClearCommand sets it to null. The subclasses let it be picked
 * from stored lists: the filter by matching Id, and the popup through the profile that holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    // The custom filter or popup of a report: chosen from the stored ones, or none.
    public class CustomEntityDialogViewModel<T> : ObservableObject where T : class
    {
        private T _entity;

        public CustomEntityDialogViewModel(T entity)
        {
            _entity = entity;
        }

        public event Action<T> SelectedEntityChanged;

        public T Entity
        {
            get => _entity;
            set
            {
                _entity = value;
                RaisePropertyChanged();
                SelectedEntityChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// A new command is made each time the property is read.
        /// </summary>
        public RelayCommand ClearCommand => new RelayCommand(() => Entity = null);
    }

    public class CustomFilterDialogViewModel : CustomEntityDialogViewModel<Filter>
    {
        public CustomFilterDialogViewModel(Filter entity) : base(entity)
        {
        }

        public string EntityName { get; set; }

        /// <summary>
        /// Read from the repository on every access.
        /// </summary>
        public List<Filter> Filters => Workflow.Get<Repository<Filter>>().ListObjects;

        // The stored filter the report's copy was taken from.
        public Filter SelectedFilter
        {
            // Matched by Id, so the entity can be a separate object with the same Id. Null when
            // nothing is chosen or no stored filter has that Id.
            get => Filters.FirstOrDefault(x => x.Id == Entity?.Id);
            set => Entity = value;
        }
    }

    public class CustomPopupDialogViewModel : CustomEntityDialogViewModel<Popup>
    {
        public CustomPopupDialogViewModel(Popup entity) : base(entity)
        {
        }

        public List<PopupProfile> Profiles => Workflow.Get<Repository<PopupProfile>>().ListObjects;

        public PopupProfile SelectedProfile
        {
            // Matched by reference, unlike the filter: only a profile whose Popup is this very
            // object is found. Setting null clears the entity.
            get => Profiles.FirstOrDefault(x => x.Popup == Entity);
            set => Entity = value?.Popup;
        }
    }
}
