using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для HandPlotWindowNavigationView.xaml
    /// </summary>
    public partial class HandPlotWindowNavigationView : UserControl
    {
        public HandPlotWindowNavigationView()
        {
            // Loads the control's markup from HandPlotWindowNavigationView.xaml.
            InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }

        // The window's hand plot tells every action on its own, or collapses runs of folds.
        private void OnExpandedChecked(object sender, RoutedEventArgs e)
        {
            (Window.GetWindow(this)?.Content as HandPlotView)?.SwitchToExpandedView();
        }

        private void OnExpandedUnchecked(object sender, RoutedEventArgs e)
        {
            (Window.GetWindow(this)?.Content as HandPlotView)?.SwitchToCollapsedView();
        }
    }
}
