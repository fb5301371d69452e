using System.Collections;
using System.ComponentModel;

namespace ZenreVex.Common
{
    // Comparer a DataGrid column sorts its rows with (DataGridHelper.CustomSorter).
    public interface ICustomSorter : IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }
}
