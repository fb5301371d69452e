/*
 * IsBuilt checks a named database on a given server, while UpdateDatabase and GetBuiltHandsCount
 * go through the program's own connection. UpdateDatabase reads the recorded version and applies
 * each later step in order, recording the new version with each one.
 */
using Npgsql;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Builds and migrates the schema of the program's database. The schema version reached is
    /// kept in database_info, which the first step creates; a database without it is not built.
    /// </summary>
    public static class DatabaseService
    {
        // Step i brings the schema from version i to version i + 1, in one transaction together
        // with the new version number.
        private static readonly string[] SchemaSteps =
        {
            @"CREATE TABLE database_info (schema_version integer NOT NULL);
              CREATE TABLE handhistory (
                  hh_id serial PRIMARY KEY,
                  room_id integer NOT NULL,
                  game_number bigint NOT NULL,
                  date_played timestamp NOT NULL,
                  hh text NOT NULL,
                  UNIQUE (room_id, game_number));
              CREATE TABLE reports (
                  report_id integer PRIMARY KEY,
                  header bytea NOT NULL,
                  data bytea);",
            // The players' statistics (a PlayerStatisticsData each) and the tournaments known
            // from summaries.
            @"CREATE TABLE players (
                  room_id integer NOT NULL,
                  nickname text NOT NULL,
                  psd bytea NOT NULL,
                  PRIMARY KEY (room_id, nickname));
              CREATE TABLE tournaments (
                  tournament_id bigint PRIMARY KEY,
                  room_id integer NOT NULL,
                  info bytea NOT NULL);"
        };

        public static bool IsBuilt(ServerConnection server, string databaseName)
        {
            using (var connection = PgDatabaseHelper.Open(server.GetConnectionString(databaseName)))
            {
                // Any committed step counts as built.
                return GetSchemaVersion(connection) > 0;
            }
        }

        public static void UpdateDatabase()
        {
            using (var connection = ConnectionProvider.OpenConnection())
            {
                // Starts at the recorded version, so running again applies only steps added since;
                // a database at version 2 runs none.
                var version = GetSchemaVersion(connection);
                for (; version < SchemaSteps.Length; version++)
                {
                    LogSessions.Database.LogMessage("Updating database schema to version " + (version + 1));
                    // A step and its version number commit together; if either fails, the
                    // exception leaves the transaction uncommitted and stops the loop, while steps
                    // committed before it stay.
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var step = new NpgsqlCommand(SchemaSteps[version], connection, transaction))
                            step.ExecuteNonQuery();
                        // Deleting first keeps a single row; in step 0 the table was created
                        // earlier in this same transaction.
                        using (var record = new NpgsqlCommand("DELETE FROM database_info; INSERT INTO database_info (schema_version) VALUES (@version)", connection, transaction))
                        {
                            record.Parameters.AddWithValue("version", version + 1);
                            record.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
        }

        public static int GetBuiltHandsCount()
        {
            return "SELECT count(*) FROM handhistory".ExecuteInt();
        }

        private static int GetSchemaVersion(NpgsqlConnection connection)
        {
            // to_regclass yields null for a missing table, so a fresh database reads version 0
            // instead of raising an error.
            using (var exists = new NpgsqlCommand("SELECT to_regclass('database_info') IS NOT NULL", connection))
            {
                if (!(bool)exists.ExecuteScalar())
                    return 0;
            }
            using (var read = new NpgsqlCommand("SELECT max(schema_version) FROM database_info", connection))
            {
                var version = read.ExecuteScalar();
                // max over an empty table returns NULL, which is not an int and so reads as 0.
                return version is int number ? number : 0;
            }
        }
    }
}
