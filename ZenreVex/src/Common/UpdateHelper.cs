using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ZenreVex.Common.Providers;

namespace ZenreVex.Common
{
    public static class UpdateHelper
    {
        /// <summary>
        /// Downloads the installer of the current version and starts it; the caller then shuts
        /// the program down so that the installer can replace it.
        /// </summary>
        public static async Task DownloadAndUpdate(DownloadProgressObserver observer)
        {
            var installerPath = Path.Combine(Path.GetTempPath(), "CalsaLiaSetup.exe");
            LogSessions.Network.LogMessage("Downloading update from " + ExternalUrlProvider.InstallerUrl);
            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += (sender, e) => observer.OnProgressChanged(e.ProgressPercentage);
                await client.DownloadFileTaskAsync(ExternalUrlProvider.InstallerUrl, installerPath);
            }
            observer.OnProgressChanged(100);
            Process.Start(new ProcessStartInfo(installerPath) { UseShellExecute = true });
        }
    }
}
