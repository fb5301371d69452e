using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players' stored statistics, one row per player.
    /// </summary>
    public class PlayersRepository
    {
        public int PlayersCount => "SELECT count(*) FROM players".ExecuteInt();

        public void Save(PlayerStatisticsData psd)
        {
            "INSERT INTO players (room_id, nickname, psd) VALUES (@room, @nickname, @psd) ON CONFLICT (room_id, nickname) DO UPDATE SET psd = EXCLUDED.psd"
                .ExecuteNonQuery(new NpgsqlParameter("room", (int)psd.Player.Room), new NpgsqlParameter("nickname", NpgsqlDbType.Text) { Value = psd.Player.Nickname },
                    new NpgsqlParameter("psd", NpgsqlDbType.Bytea) { Value = psd.SerializeToBytes() });
        }
    }
}
