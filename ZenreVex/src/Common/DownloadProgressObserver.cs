namespace ZenreVex.Common
{
    /// <summary>
    /// Logs the progress of the update download in steps of ten percent.
    /// </summary>
    public class DownloadProgressObserver
    {
        private int lastLoggedPercent = -10;

        public void OnProgressChanged(int percent)
        {
            if (percent < lastLoggedPercent + 10 && percent < 100)
                return;
            lastLoggedPercent = percent;
            LogSessions.Network.LogMessage("Update downloaded: " + percent + "%");
        }
    }
}
