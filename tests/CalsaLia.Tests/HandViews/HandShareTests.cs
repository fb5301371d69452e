using System.Net;
using System.Text;
using HandShareServer;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;

namespace CalsaLia.Tests.HandViews
{
    [Collection("DataDirectory")]
    public class HandShareTests
    {
        [Fact]
        public void APostedHandIsServedBackAtTheAddressTheServiceAnswers()
        {
            const string handHistory = "Hand #1: Hold'em No Limit (€0.50/€1.00)\nhero: raises €2 to €3";
            int port = ConfigHandShare.I.Port;
            try
            {
                using (var server = new Server(0))
                {
                    server.Start();
                    ConfigHandShare.I.Port = server.Port;

                    var url = HandPostService.Post(handHistory).Result;

                    Assert.StartsWith($"http://127.0.0.1:{server.Port}/hands/", url);
                    using (var client = new WebClient { Encoding = Encoding.UTF8 })
                        Assert.Equal(handHistory, client.DownloadString(url));
                }

                // Without the service the link button gets no address.
                Assert.Null(HandPostService.Post(handHistory).Result);
            }
            finally
            {
                ConfigHandShare.I.Port = port;
            }
        }
    }
}
