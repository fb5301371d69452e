using System;
using System.Diagnostics;
using System.IO;
using ZenreVex.Common;

namespace ZenreVex.PokerMaster.Helpers
{
    /// <summary>
    /// The WinPcap capture driver that the PokerMaster capture needs, and its installer shipped
    /// beside the program.
    /// </summary>
    public static class WinPCapInstallHelper
    {
        public static string InstallerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WinPcap", "WinPcap_4_1_3.exe");

        /// <summary>
        /// WinPcap puts its capture library into the system folder (Npcap in its WinPcap-compatible
        /// mode does the same).
        /// </summary>
        public static bool IsWinPCapInstalled()
        {
            return File.Exists(Path.Combine(Environment.SystemDirectory, "wpcap.dll"));
        }

        /// <summary>
        /// Runs the installer and waits until the user has finished it.
        /// </summary>
        public static void Install()
        {
            if (!File.Exists(InstallerPath))
            {
                LogSessions.Live.LogWarning("WinPcap installer not found: " + InstallerPath);
                return;
            }

            using (var installer = Process.Start(new ProcessStartInfo(InstallerPath) { UseShellExecute = true }))
                installer?.WaitForExit();
            LogSessions.Live.LogMessage("WinPcap installer finished, installed: " + IsWinPCapInstalled());
        }
    }
}
