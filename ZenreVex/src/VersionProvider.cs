using System;
using System.Reflection;
using ClientServerCommon;

namespace ZenreVex
{
    public static class VersionProvider
    {
        /// <summary>
        /// Version of the running program (CalsaLia.exe), sent to the version server.
        /// </summary>
        public static Version VersionString = (Assembly.GetEntryAssembly() ?? typeof(VersionProvider).Assembly).GetName().Version;

        /// <summary>
        /// The version server's answer at start-up.
        /// </summary>
        public static VersionInfoAnswer VersionInfo;
    }
}
