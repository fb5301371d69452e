using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The common set-up the application does itself in App.OnStartup, for a start without it
    /// (Loader.ComponentLoad).
    /// </summary>
    public class CommonModule
    {
        public void Initialize()
        {
            // DispatcherHelper marshals to the registered dispatcher; without the application the
            // calling thread's dispatcher stands in for the UI thread.
            if (!Workflow.IsInitialized<Dispatcher>())
                Workflow.RegisterInstance(Dispatcher.CurrentDispatcher);
        }
    }
}
