using System.IO;
using Common;

namespace ZenreVex.Common.Providers
{
    public static class SerialKeyProvider
    {
        private static string FilePath => Path.Combine(DirectoryHelper.DataDirectory, "SerialKey.txt");

        /// <summary>
        /// The serial key the user entered, or null when there is none.
        /// </summary>
        public static string SerialKey
        {
            get
            {
                var key = File.Exists(FilePath) ? File.ReadAllText(FilePath).Trim() : "";
                return key.Length == 0 ? null : key;
            }
        }
    }
}
