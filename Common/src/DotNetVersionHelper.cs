using Microsoft.Win32;

namespace Common
{
    public static class DotNetVersionHelper
    {
        // Release value of .NET Framework 4.6 RC in the setup key; later versions are higher.
        private const int Net46RCRelease = 393273;

        public static bool Is46RCOrHigher()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                return key?.GetValue("Release") is int release && release >= Net46RCRelease;
            }
        }
    }
}
