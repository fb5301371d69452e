/*
 * Code-behind for the editor window: it creates the EditorViewModel as the window's data context,
 * and it turns clicks in the border and colour-range templates into calls on the view models
 * behind the clicked elements.
 */
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class EditorWindow : Window
    {
        public EditorWindow()
        {
            InitializeComponent();
            DataContext = new EditorViewModel();
        }

        /// <summary>
        /// Each handler's sender is a templated element whose DataContext is the item it shows, and
        /// the cast throws if that element is bound to another type.
        /// </summary>
        private static T GetViewModel<T>(object sender)
        {
            return (T)((FrameworkElement)sender).DataContext;
        }

        private void OnBorderClick(object sender, RoutedEventArgs e)
        {
            var cell = GetViewModel<StatsTableCellViewModel>(sender);
            cell.ParentTable.SetBorderToSelectedCells(new BorderOptions { BorderBrush = cell.Border.Value.BorderBrush }, null);
        }

        private void OnNoBorderClick(object sender, RoutedEventArgs e)
        {
            GetViewModel<StatsTableCellViewModel>(sender).ParentTable.SetBorderToSelectedCells(new BorderOptions { EdgeValue = 0 }, null);
        }

        private void OnAddColorRangeClick(object sender, RoutedEventArgs e)
        {
            GetViewModel<TextCellContentViewModel>(sender).ColorRanges.Items.Add(new ColorRangeViewModel(new ColorRange { Range = Range.ZeroToInfInstance, Color = "Red" }));
        }
    }
}
