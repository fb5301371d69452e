/*
 * Checks that ProgressViewModel follows an IProgressProvider. The provider's Started and Finished
 * events switch IsWorking on and off. While it works, the view model takes over the provider's
 * operation text, percentage and elapsed time, shown as hours:minutes:seconds.
 */
using System;
using System.Windows.Threading;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.Config
{
    public class ProgressViewModelTests
    {
        /// <summary>
        /// Its values never change, so whichever update the view model reads gives the same
        /// figures. Start and Finish only raise the events.
        /// </summary>
        private class Provider : IProgressProvider
        {
            public string ProgressDetails => "12 of 40 players";
            public string CurrentOperationDescription => "Loading players";
            public double ProgressPercents => 30;
            public bool PerformingProgresslessOperation => false;
            public TimeSpan ElapsedTime => new TimeSpan(1, 2, 3);
            public event Action Started;
            public event Action Finished;
            public void Start() => Started();
            public void Finish() => Finished();
        }

        [Fact]
        public void ShowsTheProvidersProgressWhileItWorks()
        {
            var provider = new Provider();
            var progress = new ProgressViewModel(provider);

            provider.Start();
            Assert.True(progress.IsWorking);

            // Runs the dispatcher until the first update has been read, or 5 s have gone.
            var frame = new DispatcherFrame();
            var timeout = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            timeout.Tick += (s, e) => frame.Continue = false;
            timeout.Start();
            // ElapsedTimeString is taken as the sign that an update has been read, and the other
            // values asserted below are expected to be set by then.
            progress.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ProgressViewModel.ElapsedTimeString))
                    frame.Continue = false;
            };
            // PushFrame runs this thread's dispatcher loop until Continue is set to false, so work
            // queued on the dispatcher can happen meanwhile.
            Dispatcher.PushFrame(frame);
            timeout.Stop();

            // A TimeSpan of 1 h 2 min 3 s is expected to read as 01:02:03.
            Assert.Equal("01:02:03", progress.ElapsedTimeString);
            Assert.Equal("Loading players", progress.CurrentOperationDesctription);
            Assert.Equal(30, progress.ProgressPercents);

            provider.Finish();
            Assert.False(progress.IsWorking);
        }
    }
}
