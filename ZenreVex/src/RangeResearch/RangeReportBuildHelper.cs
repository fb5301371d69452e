using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public static class RangeReportBuildHelper
    {
        private const int HandsPerQuery = 1000;

        /// <summary>
        /// The stored players that meet every condition of the report, checked one by one in the
        /// report's game type; stops at cancellation.
        /// </summary>
        public static IEnumerable<NicknameRoom> FindPlayers(RangeReport report, CancellationToken cancellationToken, IRangeReportBuildObserver observer)
        {
            var gameType = ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId);
            var alias = report.AliasId == 0 ? null : report.AliasId.GetEntity<PlayerAlias>();
            var marker = ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == report.ColorMarkerId);
            var provider = new PsdFromDatabaseProvider { IgnoreReportData = true, PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel };
            var players = "SELECT room_id, nickname FROM players WHERE @room IS NULL OR room_id = @room ORDER BY room_id, nickname"
                .ExecuteQuery(dr => new NicknameRoom { Room = (Rooms)dr.GetInt32(0), Nickname = dr.GetString(1) },
                    new NpgsqlParameter("room", NpgsqlTypes.NpgsqlDbType.Integer) { Value = (object)(int?)report.Room ?? DBNull.Value });

            foreach (var player in players)
            {
                if (cancellationToken.IsCancellationRequested)
                    yield break;

                // Every player counts as a fish (RegHelper_EveryoneFish), so none is a regular.
                var isFound = !report.IsReg
                              && (alias == null || alias.Players.Contains(player))
                              && (report.ColorMarkerId == Guid.Empty || marker?.Players.Contains(player) == true)
                              && HitsStats(report, player, provider.GetPsd(player), gameType);
                observer?.OnPlayerChecked(isFound);
                if (isFound)
                    yield return player;
            }
        }

        /// <summary>
        /// The stats of the filters over the stored hands of the players (of everyone when players
        /// is null), each hand checked with the statistics' filter check as the import does.
        /// </summary>
        public static GameTypeStatData CalculateStats(List<Filter> stats, bool hitsAllPlayers, HashSet<NicknameRoom> players, IRangeReportBuildObserver observer,
            GameTypeOption gameType, CancellationToken cancellationToken)
        {
            var data = new GameTypeStatData();
            var reader = new WPNLiveHhReader();
            var converter = new LiveActionsToHandConverter();
            // The hands are read in portions, in the order they were stored.
            for (int lastId = 0; !cancellationToken.IsCancellationRequested;)
            {
                var rows = "SELECT hh_id, hh FROM handhistory WHERE room_id = @room AND hh_id > @lastId ORDER BY hh_id LIMIT @count"
                    .ExecuteQuery(dr => (Id: dr.GetInt32(0), Text: dr.GetString(1)),
                        new NpgsqlParameter("room", (int)Rooms.PokerMaster), new NpgsqlParameter("lastId", lastId), new NpgsqlParameter("count", HandsPerQuery));
                if (rows.Count == 0)
                    break;
                lastId = rows.Last().Id;

                foreach (var row in rows.TakeWhile(x => !cancellationToken.IsCancellationRequested))
                {
                    var hand = converter.Convert(reader.Read(row.Text));
                    observer?.OnHandProcessed();
                    // As the import, only the hands of the game type's games.
                    if (!gameType.GameType.Hits(hand))
                        continue;
                    var checker = new HandFilterChecker(hand, gameType);
                    foreach (var player in hand.Players.Where(x => !x.IsSittingOut && (hitsAllPlayers || players.Contains(x.Nickname.ToNicknameRoom(hand.Room)))))
                    {
                        data.HandsCount++;
                        foreach (var filter in stats)
                        {
                            var check = checker.Check(player, filter);
                            if (check.HitCaseOpp.Opp)
                                data.GetOrCreateStatData(filter.Id).Update(check);
                        }
                    }
                }
            }
            return data;
        }

        // The player's hands in the game type and the values of his stats lie in the report's
        // ranges, and its expression over his stats holds.
        private static bool HitsStats(RangeReport report, NicknameRoom player, PlayerStatisticsData psd, GameTypeOption gameType)
        {
            var gameTypeData = psd?.GetGameTypeDataFull(gameType.Id);
            return report.BaseStatsRange.HandsRange.Contains(gameTypeData?.HandsCount ?? 0)
                   && (report.BaseStatsRange.StatRanges.Count == 0
                       || psd != null && Workflow.Get<IActionHitsStatRanges>().Hits(player.Nickname, report.BaseStatsRange.StatRanges, player.Room, gameType, psd))
                   && (string.IsNullOrWhiteSpace(report.Expression) || ExpressionHelper.TryEvaluate(report.Expression, gameTypeData) is double value && value != 0);
        }
    }
}
