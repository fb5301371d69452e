using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Common;
using ZenreVex.PokerMaster;
using ZenreVex.PokerMaster.Helpers;
using static Common.Workflow;

namespace ZenreVex.Live
{
    public class LiveModule
    {
        public void Initialize()
        {
            // The auto-import service is registered before the hub is created and started.
            RegisterInstance(new LiveAutoImportService());
            // Live hands are imported automatically from now on, and the HUD redraws their tables.
            ZenreVex.Import.AutoImportWorker.IsStarted = true;

            // The capture driver is checked, and installed if needed, before the hub starts
            // capturing.
            if (WinPCapInstallHelper.IsWinPCapInstalled())
            {
                LogSessions.Live.LogMessage("WinPCap is already installed.");
            }
            else
            {
                LogSessions.Live.LogMessage("WinPCap is not installed. Starting installation...");
                WinPCapInstallHelper.Install();
            }

            RegisterInstance(new PokerMasterSessionService(ConfigPokerMaster.I, new PokerMasterBodyDecryptor(), new PokerMasterLogger(LogSessions.PokerMaster)));
            PokerMasterHub pokerMasterHub = new PokerMasterHub();
            // Start runs in the background so Initialize does not wait for it. The hub is
            // registered possibly before Start has finished.
            Task.Run(() => { pokerMasterHub.Start(); });
            RegisterInstance(pokerMasterHub);
        }
    }
}
