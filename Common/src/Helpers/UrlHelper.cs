/*
 * Opens a URL or path with the shell's default handler, which needs UseShellExecute for targets
 * that are not executables.
 */
using System.Diagnostics;

namespace Common.Helpers
{
    public static class UrlHelper
    {
        public static void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
