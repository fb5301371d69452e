using System.Collections.Generic;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public class AutoImportHelper
    {
        /// <summary>
        /// Stores the hands that are not in the database yet (a hand is known by its room and
        /// game number), adds them to their players' statistics, lets the HUD redraw their tables
        /// and returns how many were stored.
        /// </summary>
        public int ImportNewHands(IEnumerable<HandLightParseResult> hands)
        {
            var stored = new List<Hand>();
            using (var connection = ConnectionProvider.OpenConnection())
            using (var transaction = connection.BeginTransaction())
            using (var command = new NpgsqlCommand(
                "INSERT INTO handhistory (room_id, game_number, date_played, hh) VALUES (@room, @gameNumber, @datePlayed, @hh) " +
                "ON CONFLICT (room_id, game_number) DO NOTHING RETURNING hh_id", connection, transaction))
            {
                var room = command.Parameters.Add("room", NpgsqlDbType.Integer);
                var gameNumber = command.Parameters.Add("gameNumber", NpgsqlDbType.Bigint);
                var datePlayed = command.Parameters.Add("datePlayed", NpgsqlDbType.Timestamp);
                var hh = command.Parameters.Add("hh", NpgsqlDbType.Text);
                foreach (var parsed in hands)
                {
                    room.Value = (int)parsed.Hand.Room;
                    gameNumber.Value = parsed.Hand.GameNumber;
                    datePlayed.Value = parsed.Hand.DatePlayed;
                    hh.Value = parsed.HandHistory;
                    // A hand already stored returns no row.
                    if (!(command.ExecuteScalar() is int id))
                        continue;
                    parsed.Hand.IdInDatabase = id;
                    stored.Add(parsed.Hand);
                }
                transaction.Commit();
            }
            LogSessions.AutoImport.LogMessage("Hands imported: " + stored.Count);
            foreach (var hand in stored)
                Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
            if (stored.Count > 0)
                Workflow.Get<PsdCache>().OnHandsAutoImported();
            return stored.Count;
        }
    }
}
