/*
 * Stores and reads range report results in a PostgreSQL reports table, with one row per report id.
 * Each row has a serialized header and, for smaller results, a serialized data cell. Large results
 * are split into PostgreSQL large objects, and the header keeps their ids. Because of this,
 * loading and deleting read the header first to know where the data lives. The class also builds
 * in-memory per-player statistics for RangeReportBuilder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using Npgsql;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchDbServiceOnlyPlayers : IRangeResearchDbService
    {
        /// <summary>
        /// Results with at least this many hands, and with some filter data, go to large objects
        /// instead of a bytea cell.
        /// </summary>
        public const int MaxHandsToStoreAsBytea = 50_000_000;
        public const int ChunksCountToSplitLargeObject = 20;

        public void SaveReport(RangeReportResult result)
        {
            if (result == null)
                throw new System.ArgumentNullException(nameof(result));

            // Any existing row and its large objects are removed first, so the INSERT below does
            // not meet an existing row for this id.
            DeleteReport(result.Header.Report.Id);

            LogSessions.RangeResearch.EnterMethod(nameof(SaveReport));
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            if (result.Data.Data == null
                || result.Data.Data.HandsCount < MaxHandsToStoreAsBytea
                || result.Data.Data.FiltersData.Count == 0)
            {
                // Flags are reset before the header is serialized, so a reloaded header points to
                // the data cell.
                result.Header.IsSavedAsLargeObjects = false;
                result.Header.LargeObjectIds = null;

                LogSessions.RangeResearch.LogMessage($"Saving report data as bytea cell, hands={result.Data.Data?.HandsCount}");

                $"INSERT INTO reports(report_id, header, data) VALUES({result.Header.Report.Id}, :header, :data)"
                    .ExecuteNonQuery(new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Header.SerializeToBytes() },
                        new NpgsqlParameter("data", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Data.SerializeToBytes() });

                stopwatch.Stop();
                LogSessions.RangeResearch.LogMessage($"Report saved for {stopwatch.Elapsed}");
            }
            else
            {
                LogSessions.RangeResearch.LogMessage($"Saving report data as large object, hands={result.Data.Data?.HandsCount}");
                result.Header.IsSavedAsLargeObjects = true;

                // The piece count decides the SplitOn argument: the filter count divided by
                // objectsCount, and at least 1. For example, 120 filters with 200,000,000 hands
                // give 120 / 50 = 2, and 30 filters give 0, which is raised to 1. Above
                // 300,000,000 hands the divisor is 2, so 120 filters give 60.
                var objectsCount = result.Data.Data.HandsCount > 300_000_000 ? 2 : 50;
                result.Header.LargeObjectIds = result
                    .Data
                    .SplitOn(System.Math.Max(1, result.Data.Data.FiltersData.Count / objectsCount))
                    .Select(x => PgDatabaseHelper.SerializeLargeObect(x))
                    .ToList();

                // The header is serialized only after LargeObjectIds is set, so the stored header
                // carries the ids needed to load and delete the pieces.
                var headerSerialized = result.Header.SerializeToBytes();

                $"INSERT INTO reports(report_id, header) VALUES({result.Header.Report.Id}, :header)"
                    .ExecuteNonQuery(new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = headerSerialized });

                stopwatch.Stop();
                LogSessions.RangeResearch.LogMessage($"Report saved for {stopwatch.Elapsed}");
            }

            LogSessions.RangeResearch.LeaveMethod(nameof(SaveReport));
        }

        public RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer)
        {
            var header = GetReportHeader(reportId);
            if (header is null)
                return null;

            // Large-object results are rebuilt by deserializing every piece in id order and
            // joining them. Any failure is logged and yields null.
            if (header.IsSavedAsLargeObjects)
            {
                try
                {
                    return RangeReportResultData.FromSplittedData(header.LargeObjectIds.ToList(x => PgDatabaseHelper.DeserializeLargeObject<RangeReportResultData>(x)));
                }
                catch (System.Exception ex)
                {
                    LogSessions.RangeResearch.LogExceptionUnique("in RangeResearchDb.GetReportData", ex);
                    return null;
                }
            }
            else
            {
                // A bytea result is read from the data column; no matching row gives null.
                return
                   $"SELECT data FROM reports WHERE report_id = {reportId}"
                      .ExecuteQuery<RangeReportResultData>(dr => ProtoHelper.Deserialize<RangeReportResultData>((byte[])dr[0]))
                       .FirstOrDefault();
            }
        }

        /// <summary>
        /// Merges each player's full data for the game type into one GameTypeStatData. Players with
        /// no statistics, or no data for that game type, add nothing but still count toward
        /// observer progress.
        /// </summary>
        public GameTypeStatData GetReportData(IEnumerable<NicknameRoom> players, IRangeReportBuildObserver observer, int gameTypeOptionId, CancellationToken cancellationToken)
        {
            var gameTypeStatData = new GameTypeStatData();

            var prodvider = new PsdFromDatabaseProvider {
                IgnoreReportData = true,
                PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel,
            };

            foreach (var player in players)
            {
                // Cancellation stops the loop, and the data merged so far is returned.
                if (cancellationToken.IsCancellationRequested)
                    break;

                var psd = prodvider.GetPsd(player);
                if (psd != null)
                {
                    var gameTypeData = psd.GetGameTypeDataFull(gameTypeOptionId);
                    if (gameTypeData != null)
                        gameTypeStatData.AddData(gameTypeData);
                }

                observer?.OnPlayersDataLoaded();
            }

            return gameTypeStatData;
        }

        /// <summary>
        /// True only when a row for the id exists; the query selects the constant 1 for that row.
        /// </summary>
        public bool HasData(int reportId) =>
            $"SELECT 1 FROM reports WHERE report_id = {reportId}".ExecuteInt() == 1;

        public void DeleteReport(int reportId)
        {
            // The header is read before the row is deleted, because it is the only record of the
            // report's large object ids.
            var header = GetReportHeader(reportId);
            try
            {
                if (header != null && header.IsSavedAsLargeObjects)
                    header.LargeObjectIds?.ForEach(x => PgDatabaseHelper.DeleteLargeObject(x));
            }
            catch (System.Exception ex)
            {
                // A failure while deleting large objects is logged, and the finally block still
                // deletes the row.
                LogSessions.RangeResearch.LogExceptionUnique("in RangeResearchDb.DeleteReport", ex);
            }
            finally
            {
                $"DELETE FROM reports WHERE report_id = {reportId}".ExecuteNonQuery();
            }
        }

        public IEnumerable<RangeReportResultHeader> GetAllReportHeaders() =>
            "SELECT header FROM reports".ExecuteQuery(dr => ProtoHelper.Deserialize<RangeReportResultHeader>((byte[])dr[0]));

        /// <summary>
        /// Each header's data is cleared and written back with an UPDATE, so the rows themselves
        /// remain.
        /// </summary>
        public void ClearReportsData()
        {
            foreach (var header in GetAllReportHeaders())
            {
                header.ClearData();
                SaveReportHeader(header);
            }
        }

        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            return
                $"SELECT header FROM reports WHERE report_id = {reportId}"
                   .ExecuteQuery<RangeReportResultHeader>(dr => ProtoHelper.Deserialize<RangeReportResultHeader>((byte[])dr[0]))
                    .FirstOrDefault();
        }

        /// <summary>
        /// Rewrites only the header column; if no row has this report id, nothing changes.
        /// </summary>
        public void SaveReportHeader(RangeReportResultHeader header)
        {
            $"UPDATE reports SET header = :header WHERE report_id = {header.Report.Id}"
                .ExecuteNonQuery(new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = header.SerializeToBytes() });
        }
    }
}
