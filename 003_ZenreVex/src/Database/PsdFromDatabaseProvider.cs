using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads a player's stored statistics; null when none are stored.
    /// </summary>
    public class PsdFromDatabaseProvider
    {
        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            var psd = "SELECT psd FROM players WHERE room_id = @room AND nickname = @nickname"
                .ExecuteQuery(dr => ProtoHelper.Deserialize<PlayerStatisticsData>((byte[])dr[0]),
                    new NpgsqlParameter("room", (int)player.Room), new NpgsqlParameter("nickname", NpgsqlDbType.Text) { Value = player.Nickname })
                .FirstOrDefault();
            if (psd != null)
                psd.Player = player;
            return psd;
        }
    }
}
