/*
 * Reads the pack's name, id, limits and options from the window's fields, hands them to
 * LockConfigHelper.LockConfig on the button click, and shows the counts it reports.
 */
using System.Globalization;
using System.Windows;

namespace LockConfig
{
    // The pack's name, id, limits and options; the pack is made from the data folder into the
    // current directory.
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void LockButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true turns an unset or indeterminate
            // box into false.
            var result = LockConfigHelper.LockConfig(new LockConfigOptions
            {
                PackName = PackNameTextBox.Text,
                PackId = PackIdTextBox.Text,
                MaxBb = GetLimit(MaxBbTextBox.Text),
                MaxBuyIn = GetLimit(MaxBuyInTextBox.Text),
                HideHudsPopupsInEditor = HideHudsPopupsInEditorCheckBox.IsChecked == true,
                HideFiltersInEditor = HideFiltersInEditorCheckBox.IsChecked == true,
                HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditorCheckBox.IsChecked == true,
                HideAutoDescriptions = HideAutoDescriptionsCheckBox.IsChecked == true,
                RemoveIfNotPurchased = RemoveIfNotPurchasedCheckBox.IsChecked == true
            });
            ResultTextBlock.Text = $"Filters: {result.FiltersLocked}, expression stats: {result.ExpressionStatsLocked}, " +
                $"HUD profiles: {result.HudProfilesLocked}, popup profiles: {result.PopupProfilesLocked}";
        }

        private static double? GetLimit(string text)
        {
            // A blank field gives null, meaning no limit. Other text is parsed in the invariant
            // culture, so "2.5" reads as two and a half on any locale, and non-numeric text throws
            // FormatException.
            return string.IsNullOrWhiteSpace(text) ? (double?)null : double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
