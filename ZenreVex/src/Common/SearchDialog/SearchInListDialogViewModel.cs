/*
 * Takes a copy of the items once and refilters it into FoundItems whenever the search text
 * changes. The selected item is kept in Model. Matching is case-sensitive or not, as chosen at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Common.SearchDialog
{
    // The items whose text contains the search text; the model is the chosen item.
    public class SearchInListDialogViewModel<T> : ViewModelBase<T> where T : class, ISearchableItem
    {
        private readonly List<T> _items;
        private readonly bool _matchCase;
        private string _searchText;

        public SearchInListDialogViewModel(string watermark, IEnumerable<T> items, bool matchCase)
        {
            Watermark = watermark;
            // Copied so that later changes to the source sequence do not affect the search.
            _items = items.ToList();
            _matchCase = matchCase;
            FoundItems = _items;
        }

        public string Watermark { get; }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                var comparison = _matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                // Empty text shows every item. Otherwise an item with null text never matches,
                // since null >= 0 is false for int?. For example, "ace" finds "Ace high" unless
                // case must match.
                FoundItems = string.IsNullOrEmpty(value)
                    ? _items
                    : _items.Where(x => x.SearchableText?.IndexOf(value, comparison) >= 0).ToList();
                RaisePropertyChanged(nameof(SearchText));
                RaisePropertyChanged(nameof(FoundItems));
            }
        }

        /// <summary>
        /// Either the full item list or a fresh filtered list; it starts as the full one.
        /// </summary>
        public List<T> FoundItems { get; private set; }

        public T SelectedItem
        {
            get => Model;
            set
            {
                Model = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }
    }
}
