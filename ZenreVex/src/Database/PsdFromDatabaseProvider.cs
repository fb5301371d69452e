using System.IO;
using System.Linq;
using Npgsql;
using NpgsqlTypes;
using ProtoBuf.Meta;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads a player's stored statistics; null when none are stored.
    /// </summary>
    public class PsdFromDatabaseProvider
    {
        // The protobuf model the statistics are read with; the program's own when not set.
        public TypeModel PsdProtoModel { get; set; }

        // The player's report rows are left out.
        public bool IgnoreReportData { get; set; }

        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            var psd = "SELECT psd FROM players WHERE room_id = @room AND nickname = @nickname"
                .ExecuteQuery(dr => Read((byte[])dr[0]),
                    new NpgsqlParameter("room", (int)player.Room), new NpgsqlParameter("nickname", NpgsqlDbType.Text) { Value = player.Nickname })
                .FirstOrDefault();
            if (psd != null)
                psd.Player = player;
            if (psd != null && IgnoreReportData)
                psd.ReportHands.Clear();
            return psd;
        }

        private PlayerStatisticsData Read(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return (PsdProtoModel ?? RuntimeTypeModel.Default).Deserialize<PlayerStatisticsData>(stream);
        }
    }
}
