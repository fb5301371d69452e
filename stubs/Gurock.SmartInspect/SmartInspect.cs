// Stand-in for the commercial Gurock SmartInspect logging library, which no package registry
// serves. Only the members CalsaLia calls; entries are appended as text lines to the file that
// the file(...) part of Connections names. The pipe() viewer connection has no counterpart here.
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Gurock.SmartInspect
{
    /// <summary>
    /// The stub has four levels only; the library's Level enum also has Debug and Verbose, which
    /// this stub cannot express.
    /// </summary>
    public enum Level
    {
        Message,
        Warning,
        Error,
        Fatal
    }

    public class SmartInspect
    {
        private readonly object _lock = new object();
        private string _fileName;
        private long _maxSize = long.MaxValue;
        private bool _rotateWeekly;

        public SmartInspect(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; set; }

        public bool Enabled { get; set; }

        public string Connections
        {
            get { return _connections; }
            set
            {
                _connections = value;
                var file = Regex.Match(value ?? "", @"file\((?<args>[^)]*)\)");
                _fileName = ReadOption(file, "filename");
                var maxSize = ReadOption(file, "maxsize");
                if (maxSize != null)
                    _maxSize = ParseSize(maxSize);
                _rotateWeekly = string.Equals(ReadOption(file, "rotate"), "weekly", StringComparison.OrdinalIgnoreCase);
            }
        }
        private string _connections;

        private static string ReadOption(Match connection, string name)
        {
            if (!connection.Success)
                return null;
            var option = Regex.Match(connection.Groups["args"].Value, name + "\\s*=\\s*(\"(?<v>[^\"]*)\"|(?<v>[^,\\s]*))");
            return option.Success ? option.Groups["v"].Value : null;
        }

        private static long ParseSize(string size)
        {
            var match = Regex.Match(size.Trim(), @"^(\d+)\s*(KB|MB|GB)?$", RegexOptions.IgnoreCase);
            if (!match.Success)
                return long.MaxValue;
            long value = long.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            switch (match.Groups[2].Value.ToUpperInvariant())
            {
                case "KB": return value * 1024;
                case "MB": return value * 1024 * 1024;
                case "GB": return value * 1024 * 1024 * 1024;
                default: return value;
            }
        }

        private string CurrentFileName(DateTime now)
        {
            if (!_rotateWeekly)
                return _fileName;
            var weekStart = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            return Path.Combine(Path.GetDirectoryName(_fileName) ?? "",
                Path.GetFileNameWithoutExtension(_fileName) + "-" + weekStart.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + Path.GetExtension(_fileName));
        }

        internal void Write(string session, Level level, string title, string details)
        {
            if (!Enabled || string.IsNullOrEmpty(_fileName))
                return;

            var now = DateTime.Now;
            var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}\t{4}{5}",
                now, AppName, session, level, title, details == null ? "" : Environment.NewLine + details);
            lock (_lock)
            {
                var fileName = CurrentFileName(now);
                var file = new FileInfo(fileName);
                if (file.Exists && file.Length + line.Length > _maxSize)
                {
                    File.Copy(fileName, fileName + ".old", true);
                    File.Delete(fileName);
                }
                File.AppendAllText(fileName, line + Environment.NewLine);
            }
        }
    }

    public static class SiAuto
    {
        public static readonly SmartInspect Si = new SmartInspect("Auto");
        public static readonly Session Main = new Session(Si, "Main");
    }
}
