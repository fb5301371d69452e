using System.IO;

namespace ZenreVex.Common
{
    /// <summary>
    /// Since 3.1.17 the log rotates weekly into dated files; the single log file of older
    /// versions is deleted.
    /// </summary>
    public class Update3_1_17 : FirstRunUpdate
    {
        public override void Execute()
        {
            var oldLogFile = LogSessions.LogsDirectory + "\\logs.sil";
            if (File.Exists(oldLogFile))
                File.Delete(oldLogFile);
        }
    }
}
