using ClientServerCommon;

namespace ZenreVex.Common.Providers
{
    /// <summary>
    /// Links to the program's download site.
    /// </summary>
    public static class ExternalUrlProvider
    {
        private const string DownloadSiteUrl = "https://calsalia.com/download/";

        /// <summary>
        /// The latest installer, until the version server has named the current version.
        /// </summary>
        public static string InstallerUrl { get; private set; } = DownloadSiteUrl + "CalsaLiaSetup.exe";

        public static void ReadLinksFromVersionInfo(VersionInfoAnswer versionInfo)
        {
            InstallerUrl = DownloadSiteUrl + "CalsaLiaSetup-" + versionInfo.CurrentVersion + ".exe";
        }
    }
}
