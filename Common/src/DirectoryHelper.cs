/*
 * Locates the per-user data folder. Also wraps directory creation and deletion so that each one
 * skips quietly when there is nothing to do.
 */
using System;
using System.IO;

namespace Common
{
    public static class DirectoryHelper
    {
        // Per-user folder of the program's own files (settings); %AppData%\CalsaLia on Windows.
        public static string DataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CalsaLia");

        public static void CreateIfNotExists(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        public static void DeleteIfExists(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
