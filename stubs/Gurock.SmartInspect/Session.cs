// Stand-in for the Session class of the Gurock SmartInspect logging library (see SmartInspect.cs).
using System;
using System.Threading;

namespace Gurock.SmartInspect
{
    public class Session
    {
        public Session(SmartInspect parent, string name)
        {
            Parent = parent;
            Name = name;
            Active = true;
        }

        public SmartInspect Parent { get; }

        public string Name { get; set; }

        public bool Active { get; set; }

        public void Log(Level level, string title, string details = null)
        {
            if (Active)
                Parent.Write(Name, level, title, details);
        }

        public void EnterMethod(string methodName) => Log(Level.Message, "Enter: " + methodName);

        public void LeaveMethod(string methodName) => Log(Level.Message, "Leave: " + methodName);

        public void EnterThread(string threadName) => Log(Level.Message, "Enter thread: " + threadName);

        public void LeaveThread(string threadName) => Log(Level.Message, "Leave thread: " + threadName);

        public void LogMessage(string title) => Log(Level.Message, title);

        public void LogWarning(string title) => Log(Level.Warning, title);

        public void LogError(string title) => Log(Level.Error, title);

        public void LogString(string name, string value) => Log(Level.Message, name + " = \"" + value + "\"");

        public void LogObject(string title, object instance) => Log(Level.Message, title, instance?.ToString() ?? "<null>");

        public void LogException(string title, Exception ex) => Log(Level.Error, title, ex?.ToString());

        public void LogSystem()
        {
            Log(Level.Message, "System information",
                "OS: " + Environment.OSVersion + Environment.NewLine +
                "CLR: " + Environment.Version + Environment.NewLine +
                "64-bit process: " + Environment.Is64BitProcess + Environment.NewLine +
                "Processors: " + Environment.ProcessorCount + Environment.NewLine +
                "Machine: " + Environment.MachineName + Environment.NewLine +
                "Thread: " + Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// This stub only writes a "Clear all" message. SmartInspect's ClearAll instead sends a
        /// control command that clears the Console.
        /// </summary>
        public void ClearAll() => Log(Level.Message, "Clear all");
    }
}
