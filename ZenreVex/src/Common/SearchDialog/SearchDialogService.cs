/*
 * Shows a modal dialog for searching a list, with the given watermark, and returns the chosen item
 * from DialogService; applyStyleToWnd, if given, is passed on to style the window.
 */
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common.SearchDialog
{
    public class SearchDialogService<T> where T : class, ISearchableItem
    {
        public static T ShowSearchDialog(string watermark, IEnumerable<T> itemsToSearch,
            System.Action<Window> applyStyleToWnd = null)
        {
            // The view gets a 12-unit margin on every side.
            return new DialogService().ShowDialog<T>(
                new SearchInListDialogViewModel<T>(watermark, itemsToSearch, false),

                new SearchInListDialogView()
                    .WithMargin(12, 12, 12, 12), applyStyleToWnd);
        }
    }
}
