using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// Strings of the main window and the start, from MainWindow.resx.
    /// </summary>
    public class MainWindow
    {
        private static ResourceManager resourceManager;

        private static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.MainWindow", typeof(MainWindow).Assembly));

        public static string UnsupportedVersion => ResourceManager.GetString("UnsupportedVersion");

        public static string DownloadingRequiredUpdate => ResourceManager.GetString("DownloadingRequiredUpdate");

        public static string AreYouSureYouWantCloseApp => ResourceManager.GetString("AreYouSureYouWantCloseApp");
    }
}
