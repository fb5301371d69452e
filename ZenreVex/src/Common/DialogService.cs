using System;
using System.Linq;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class DialogService
    {
        // Shows the view in a modal window over the active one. When the view closes it with a
        // true DialogResult, the result is the model of the view model (a ViewModelBase<T>).
        public T ShowDialog<T>(object viewModel, FrameworkElement view, Action<Window> applyStyleToWnd)
        {
            view.DataContext = viewModel;
            var window = new Window
            {
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive)
            };
            applyStyleToWnd?.Invoke(window);

            if (window.ShowDialog() != true || !(viewModel is ViewModelBase<T> result))
                return default;
            return result.GetModel();
        }
    }
}
