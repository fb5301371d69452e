/*
 * Stores one protobuf-serialized TournamentInfo per tournament id in the tournaments table. Each
 * one is built from a parsed summary and read back whole by its id.
 */
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The tournaments known from their summaries, one row per tournament id.
    /// </summary>
    public class TournamentInfoRepository
    {
        public TournamentInfo Get(long tournamentId)
        {
            // The upsert below conflicts on tournament_id, so at most one row comes back. With no
            // row, FirstOrDefault gives the type's default.
            return "SELECT info FROM tournaments WHERE tournament_id = @id"
                .ExecuteQuery(dr => ProtoHelper.Deserialize<TournamentInfo>((byte[])dr[0]), new NpgsqlParameter("id", tournamentId))
                .FirstOrDefault();
        }

        // A summary imported again replaces the stored tournament.
        public void ImportTournamentSummary(TournamentSummaryParseData summary, out TournamentInfo tournamentInfo)
        {
            // The out value is built before the write, so the caller has it even if the insert
            // then throws. BuyIn takes the summary's figure with rake, and TotalPlayers is the
            // number of player entries in the summary.
            tournamentInfo = new TournamentInfo
            {
                TournamentId = summary.TournamentId,
                Room = summary.Room,
                BuyIn = summary.BuyInWithRake,
                Rake = summary.Rake,
                Currency = summary.Currency,
                IsMtt = summary.IsMtt,
                TableSize = summary.TableSize,
                TotalPlayers = summary.PlayerDatas.Count
            };
            "INSERT INTO tournaments (tournament_id, room_id, info) VALUES (@id, @room, @info) ON CONFLICT (tournament_id) DO UPDATE SET room_id = EXCLUDED.room_id, info = EXCLUDED.info"
                .ExecuteNonQuery(new NpgsqlParameter("id", summary.TournamentId), new NpgsqlParameter("room", (int)summary.Room),
                    new NpgsqlParameter("info", NpgsqlDbType.Bytea) { Value = tournamentInfo.SerializeToBytes() });
        }
    }
}
