using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public static class AliasHelper
    {
        // The statistics the reports read of the given players taken together: their report rows in
        // date order and their tournament results, copied so that imports go on meanwhile.
        public static Task<PlayerStatisticsData> GetPlayersPsdAsync(List<NicknameRoom> players)
        {
            return Task.Run(() =>
            {
                var psdCache = Workflow.Get<PsdCache>();
                var merged = new PlayerStatisticsData { Player = players.FirstOrDefault() };
                foreach (var psd in players.Select(psdCache.GetPsd))
                {
                    lock (psd.ReportHands)
                        merged.ReportHands.AddRange(psd.ReportHands);
                    foreach (var summary in psd.TournamentSummaries.Summaries)
                        merged.TournamentSummaries.Summaries[summary.Key] = summary.Value;
                }

                merged.ReportHands.Sort((x, y) => x.Date.CompareTo(y.Date));
                return merged;
            });
        }
    }
}
