using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    // A column of a GridLogical: as wide as its content, at least MinWidth.
    public class ColumnDefinitionLogical
    {
        public double MinWidth;

        public ColumnDefinition ToColumnDefinition()
        {
            return new ColumnDefinition { Width = GridLength.Auto, MinWidth = MinWidth };
        }
    }

    public class RowDefinitionLogical
    {
        public double MinHeight;

        public RowDefinition ToRowDefinition()
        {
            return new RowDefinition { Height = GridLength.Auto, MinHeight = MinHeight };
        }
    }
}
