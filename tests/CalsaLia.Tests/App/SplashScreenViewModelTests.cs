using System.Collections.Generic;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.App
{
    public class SplashScreenViewModelTests
    {
        [Fact]
        public void ShowsWhatLoaderReports()
        {
            var viewModel = new SplashScreenViewModel();
            ILoadStatusObserver observer = viewModel;
            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            observer.OnStatusChanged("Connecting to database...");
            observer.OnConnectionLost();
            Assert.Equal("Connecting to database...", viewModel.Status);
            Assert.True(viewModel.IsConnectionLost);

            observer.OnReconnected();
            Assert.False(viewModel.IsConnectionLost);
            Assert.Equal(new[] { "Status", "IsConnectionLost", "IsConnectionLost" }, changed);
        }
    }
}
