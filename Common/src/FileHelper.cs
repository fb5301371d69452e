/*
 * Returns the file name and extension of a path through Path.GetFileName.
 */
using System.IO;

namespace Common
{
    public static class FileHelper
    {
        public static string GetJustFileName(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
