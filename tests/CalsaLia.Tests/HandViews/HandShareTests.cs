/*
 * Starts a HandShareServer.Server and points the configured hand-share port at it. It checks that
 * HandPostService.Post returns a link on that server from which the same hand history downloads.
 * Once the server is disposed, Post is expected to return null.
 */
using System.Net;
using System.Text;
using System.Threading.Tasks;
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
        public async Task APostedHandIsServedBackAtTheAddressTheServiceAnswers()
        {
            const string handHistory = "Hand #1: Hold'em No Limit (€0.50/€1.00)\nhero: raises €2 to €3";
            int port = ConfigHandShare.I.Port;
            try
            {
                using (var server = new Server(0))
                {
                    server.Start();
                    ConfigHandShare.I.Port = server.Port;

                    var url = await HandPostService.Post(handHistory);

                    Assert.StartsWith($"http://127.0.0.1:{server.Port}/hands/", url);
                    // UTF-8 decoding keeps the euro signs equal to the posted text.
                    using (var client = new WebClient { Encoding = Encoding.UTF8 })
                        Assert.Equal(handHistory, client.DownloadString(url));
                }

                // Without the service the link button gets no address.
                Assert.Null(await HandPostService.Post(handHistory));
            }
            finally
            {
                // The saved port is put back so that later tests see the shared configuration
                // unchanged.
                ConfigHandShare.I.Port = port;
            }
        }
    }
}
