/*
 * Reads and writes the players table through SQL-string extension methods from Common. The table
 * has one row per room and nickname, holding that player's statistics as serialized bytes.
 */
using System.Collections.Generic;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players' stored statistics, one row per player.
    /// </summary>
    public class PlayersRepository
    {
        public int PlayersCount => "SELECT count(*) FROM players".ExecuteInt();

        // The first 200 players whose nickname contains the text, by nickname.
        public List<NicknameRoom> FindPlayers(string nicknamePart)
        {
            // Lowercasing both sides makes the substring test case-insensitive, and strpos treats
            // % and _ as plain characters. A null part becomes empty, which strpos finds at
            // position 1, so every player matches.
            return "SELECT room_id, nickname FROM players WHERE strpos(lower(nickname), lower(@part)) > 0 ORDER BY nickname LIMIT 200"
                .ExecuteQuery(dr => new NicknameRoom { Room = (Rooms)dr.GetInt32(0), Nickname = dr.GetString(1) },
                    new NpgsqlParameter("part", NpgsqlDbType.Text) { Value = nicknamePart ?? string.Empty });
        }

        /// <summary>
        /// Upserts on (room_id, nickname): a stored player gets the new bytes, and an unknown
        /// player gets a new row.
        /// </summary>
        public void Save(PlayerStatisticsData psd)
        {
            "INSERT INTO players (room_id, nickname, psd) VALUES (@room, @nickname, @psd) ON CONFLICT (room_id, nickname) DO UPDATE SET psd = EXCLUDED.psd"
                .ExecuteNonQuery(new NpgsqlParameter("room", (int)psd.Player.Room), new NpgsqlParameter("nickname", NpgsqlDbType.Text) { Value = psd.Player.Nickname },
                    new NpgsqlParameter("psd", NpgsqlDbType.Bytea) { Value = psd.SerializeToBytes() });
        }
    }
}
