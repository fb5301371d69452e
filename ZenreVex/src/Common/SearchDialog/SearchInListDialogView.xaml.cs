/*
 * Focuses the search box once shown, and on OK closes the dialog with a true result only when an
 * item is selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.SearchDialog
{
    public partial class SearchInListDialogView : UserControl
    {
        public SearchInListDialogView()
        {
            InitializeComponent();
            Loaded += (s, e) => SearchTextBox.Focus();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            if (FoundList.SelectedItem != null)
                Window.GetWindow(this).DialogResult = true;
        }
    }
}
