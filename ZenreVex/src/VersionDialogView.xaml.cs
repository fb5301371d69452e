using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using ZenreVex.Common.Providers;

namespace ZenreVex
{
    // Banner of the main window offering the newer version the version server named at start-up;
    // hidden while this is the current version.
    public partial class VersionDialogView
    {
        public VersionDialogView()
        {
            InitializeComponent();

            var currentVersion = VersionProvider.VersionInfo?.CurrentVersion;
            if (string.IsNullOrEmpty(currentVersion) || currentVersion == VersionProvider.VersionString.ToString())
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            NewVersionRun.Text = $"A new version {currentVersion} is available. ";
            InstallerLink.NavigateUri = new Uri(ExternalUrlProvider.InstallerUrl);
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }
    }
}
