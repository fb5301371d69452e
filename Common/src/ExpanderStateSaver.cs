/*
 * Records whether an expander is open, setting IsExpanded on the config and calling Save on every
 * Expanded or Collapsed event it handles.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public class ExpanderStateSaver
    {
        private readonly IExpanderStateConfig config;

        private void Expanded(object sender, RoutedEventArgs e)
        {
            config.IsExpanded = true;
            config.Save();
        }

        private void Collapsed(object sender, RoutedEventArgs e)
        {
            config.IsExpanded = false;
            config.Save();
        }
    }
}
