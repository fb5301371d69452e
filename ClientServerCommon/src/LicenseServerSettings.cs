using System.Configuration;

namespace ClientServerCommon
{
    /// <summary>
    /// Address of the licence and version server, from the appSettings LicenseServerHost and
    /// LicenseServerPort; without them the server is looked for on this machine.
    /// </summary>
    public static class LicenseServerSettings
    {
        public static string Host => ConfigurationManager.AppSettings["LicenseServerHost"] ?? "127.0.0.1";

        public static int Port => int.TryParse(ConfigurationManager.AppSettings["LicenseServerPort"], out var port) ? port : 47600;
    }
}
