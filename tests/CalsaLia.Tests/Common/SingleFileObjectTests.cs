using System.IO;
using Common;
using Common.CompositeEvents;
using Xunit;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests.Common
{
    [Collection("DataDirectory")]
    public class SingleFileObjectTests
    {
        [Fact]
        public void SaveWritesTheFileThatLoadReadsAndPublishesTheChange()
        {
            var dataDirectory = DirectoryHelper.DataDirectory;
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Assert.Equal(0, new ConfigRangeResearch().Load().ReportPopupProfileId);

                ConfigRangeResearch published = null;
                Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigRangeResearch>>().Subscribe(x => published = x);
                var config = new ConfigRangeResearch { ReportPopupProfileId = 7 };
                config.Save();

                Assert.Same(config, published);
                Assert.Equal(7, new ConfigRangeResearch().Load().ReportPopupProfileId);
            }
            finally
            {
                DirectoryHelper.DeleteIfExists(DirectoryHelper.DataDirectory);
                DirectoryHelper.DataDirectory = dataDirectory;
            }
        }
    }
}
