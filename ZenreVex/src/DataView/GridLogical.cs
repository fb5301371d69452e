/*
 * Holds a grid's column and row definitions as lists, builds a WPF Grid from them, and adds,
 * removes and lists that Grid's child elements. Each GetRootView call creates a new Grid, so
 * definitions added afterwards only reach grids built later.
 */
namespace ZenreVex.DataView;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

public class GridLogical : FrameworkElementLogical
{
    public List<ColumnDefinitionLogical> Columns = new List<ColumnDefinitionLogical>();
    public List<RowDefinitionLogical> Rows = new List<RowDefinitionLogical>();

    /// <summary>
    /// Adds count columns, all with the same minimum width; a count of zero or less adds none.
    /// </summary>
    public void AddColumns(int count, double minWidth = 0)
    {
        for (int i = 0; i < count; i++)
        {
            Columns.Add(new ColumnDefinitionLogical{ MinWidth = minWidth });
        }
    }

    public void AddRows(int count, double minHeight = 0)
    {
        for (int i = 0; i < count; i++)
        {
            Rows.Add(new RowDefinitionLogical{ MinHeight = minHeight });
        }
    }

    public override FrameworkElement GetRootView()
    {
        var grid = new Grid();
        // List order becomes grid order, so a definition's list index is its Grid column or row
        // index.
        Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition()));
        Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition()));
        
        return grid;
    }

    public override void AddChild(FrameworkElement rootView, FrameworkElement child)
    {
        var grid = rootView as Grid;
        grid.Children.Add(child);
    }

    public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
    {
        var grid = rootView as Grid;
        grid.Children.Remove(child);
    }

    public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
    {
        return (rootView as Grid).Children.Cast<FrameworkElement>();
    }
}
