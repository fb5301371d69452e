using System;
using System.Threading;
using System.Windows.Threading;

namespace Common
{
    // Runs work on the UI dispatcher that the application registers in Workflow at start.
    public static class DispatcherHelper
    {
        private static Dispatcher MainDispatcher => Workflow.GetOrThrow<Dispatcher>();

        public static bool IsMainThread()
        {
            return MainDispatcher.CheckAccess();
        }

        // Always queues the action; waiting on the result from the UI thread itself keeps
        // pumping messages instead of blocking.
        public static DispatcherOperation Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            return MainDispatcher.InvokeAsync(action, priority);
        }

        // On an STA (UI) thread the action runs at once and null is returned; otherwise it is
        // queued on the UI dispatcher.
        public static DispatcherOperation InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                action();
                return null;
            }
            return Invoke(action, priority);
        }
    }
}
