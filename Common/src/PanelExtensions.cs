/*
 * Fluent helpers for filling WPF panels and grids from code. WithChildren and the row and column
 * adders return the container, so calls chain. AddChild and AddTextBlock return the new child
 * instead, so it can be styled next. Grid placement sets the attached column, row, spans and
 * z-index before the child is added.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public static class PanelExtensions
    {
        public static T WithChildren<T>(this T panel, params UIElement[] children) where T : Panel
        {
            foreach (var child in children)
                panel.Children.Add(child);
            return panel;
        }

        public static T AddChild<T>(this Panel panel, T child) where T : UIElement
        {
            panel.Children.Add(child);
            return child;
        }

        public static T AddChild<T>(this Grid grid, T child, int column, int row) where T : UIElement
        {
            // The defaults are z-index 0 and a span of one column and one row.
            return grid.AddChild(child, column, row, 0, 1, 1);
        }

        public static T AddChild<T>(this Grid grid, T child, int column, int row, int zIndex, int columnSpan, int rowSpan) where T : UIElement
        {
            // Returns the child rather than the grid, unlike Add.
            grid.Add(child, column, row, zIndex, columnSpan, rowSpan);
            return child;
        }

        public static void Add(this Grid grid, UIElement child, int column, int row, int zIndex, int columnSpan, int rowSpan)
        {
            // The attached values are set before the child is added, so the grid lays it out in
            // its cell from the start.
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            Grid.SetColumnSpan(child, columnSpan);
            Grid.SetRowSpan(child, rowSpan);
            Panel.SetZIndex(child, zIndex);
            grid.Children.Add(child);
        }

        public static TextBlock AddTextBlock(this Panel panel, string text)
        {
            return panel.AddChild(new TextBlock { Text = text });
        }

        public static Grid AddColumn(this Grid grid, GridUnitType unitType, double value = 1)
        {
            // value defaults to 1, so AddColumn(GridUnitType.Star) gives a 1* column; with Auto
            // the value is ignored.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(value, unitType) });
            return grid;
        }

        public static Grid AddRow(this Grid grid, GridUnitType unitType, double value = 1)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value, unitType) });
            return grid;
        }

        public static Grid AddRows(this Grid grid, int count)
        {
            for (var i = 0; i < count; i++)
                grid.RowDefinitions.Add(new RowDefinition());
            return grid;
        }

        public static Grid AddRowAutoHeight(this Grid grid)
        {
            return grid.AddRow(GridUnitType.Auto);
        }

        public static Grid AddRowsAutoHeight(this Grid grid, int count)
        {
            // A count of zero or less adds no rows.
            for (var i = 0; i < count; i++)
                grid.AddRowAutoHeight();
            return grid;
        }
    }
}
