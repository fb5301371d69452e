/*
 * Ties a progress view model to a provider. A dispatcher timer calls UpdateProgress every
 * updateIntervalMs, and the provider's Started and Finished events are hooked to StartUpdating and
 * StopUpdating.
 */
using System;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    public partial class ProgressViewModel
    {
        // Shows the provider's progress from its Started to its Finished.
        public ProgressViewModel(IProgressProvider provider)
        {
            IProgressProvider = provider;
            updateTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(updateIntervalMs) };
            updateTimer.Tick += (s, e) => UpdateProgress();
            provider.Started += StartUpdating;
            provider.Finished += StopUpdating;
        }
    }
}
