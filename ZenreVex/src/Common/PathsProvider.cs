using System.IO;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Where the saved entities of each type live: one folder per type under the data folder,
    /// files named with the type's extension, pack (locked) files with "locked" appended to it.
    /// </summary>
    public static class PathsProvider
    {
        public static string GetAbsoluteDir<T>()
        {
            return Path.Combine(DirectoryHelper.DataDirectory, typeof(T).Name + "s");
        }

        // The type's folder under the data folder, as the tail of GetAbsoluteDir: a pack folder
        // plus it mirrors the data folder.
        public static string GetRelativeDir<T>()
        {
            return Path.DirectorySeparatorChar + typeof(T).Name + "s";
        }

        public static string GetExtension<T>()
        {
            return "." + typeof(T).Name.ToLowerInvariant();
        }

        public static string GetExtensionLocked<T>()
        {
            return GetExtension<T>() + "locked";
        }
    }
}
