using System;

namespace Common
{
    // Reports exceptions that no code caught, on any thread; the UI thread's own ones are
    // handled by the dispatcher before they get here.
    public static class UnhandledExceptionMonitor
    {
        public static event Action<Exception> UnhandledException;

        static UnhandledExceptionMonitor()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                UnhandledException?.Invoke(e.ExceptionObject as Exception ?? new Exception(e.ExceptionObject?.ToString()));
        }
    }
}
