/*
 * Opens the sessions window on a new SessionsWindowViewModel, which is disposed when the window
 * closes.
 */
using System.Windows;

namespace ZenreVex.DataView
{
    public partial class SessionsWindow : Window
    {
        public SessionsWindow()
        {
            InitializeComponent();
            var viewModel = new SessionsWindowViewModel();
            DataContext = viewModel;
            Closed += (sender, e) => viewModel.Dispose();
        }
    }
}
