using Common;
using Xunit;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests.Common
{
    public class ProtoHelperTests
    {
        [Fact]
        public void CloneAndBytesGoByTheRuntimeType()
        {
            // Callers clone models held as object (ViewModelBase.GetModelBase()).
            object config = new ConfigRangeResearch { ReportPopupProfileId = 5 };

            var clone = Assert.IsType<ConfigRangeResearch>(config.CloneByProto());
            var copy = ProtoHelper.Deserialize<ConfigRangeResearch>(config.SerializeToBytes());

            Assert.NotSame(config, clone);
            Assert.Equal(5, clone.ReportPopupProfileId);
            Assert.Equal(5, copy.ReportPopupProfileId);
        }
    }
}
