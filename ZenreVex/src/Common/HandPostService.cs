using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    // Posts a hand history to the hand-sharing service, which answers with the address where the
    // hand can be seen.
    public static class HandPostService
    {
        // Null when the service cannot be reached or refuses the hand.
        public static async Task<string> Post(string handHistory)
        {
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    var url = await client.UploadStringTaskAsync(new Uri($"http://{ConfigHandShare.I.Host}:{ConfigHandShare.I.Port}/"), handHistory);
                    return url.Trim();
                }
            }
            catch (WebException ex)
            {
                LogSessions.Main.LogException("Posting a hand to the hand-sharing service", ex);
                return null;
            }
        }
    }
}
