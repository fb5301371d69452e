using Npgsql;

namespace ZenreVex.Database
{
    public static class PgDatabaseHelper
    {
        // Server-wide statements (list, create, drop databases) run in the database every
        // PostgreSQL server has.
        private const string MaintenanceDatabase = "postgres";

        public static NpgsqlConnection Open(string connectionString)
        {
            var connection = new NpgsqlConnection(connectionString);
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }

        public static void CheckServerConnection(ServerConnection server)
        {
            using (Open(server.GetConnectionString(MaintenanceDatabase)))
            {
            }
        }

        public static bool DatabaseExists(string databaseName, ServerConnection server)
        {
            using (var connection = Open(server.GetConnectionString(MaintenanceDatabase)))
            using (var command = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", connection))
            {
                command.Parameters.AddWithValue("name", databaseName);
                return command.ExecuteScalar() != null;
            }
        }

        public static void CreateDatabase(ServerConnection server, string databaseName)
        {
            ExecuteOnServer(server, "CREATE DATABASE " + QuoteIdentifier(databaseName) + " ENCODING 'UTF8' TEMPLATE template0");
        }

        public static void DropDatabase(ServerConnection server, string databaseName)
        {
            // Idle pooled connections to the database would make the server refuse to drop it.
            NpgsqlConnection.ClearAllPools();
            ExecuteOnServer(server, "DROP DATABASE IF EXISTS " + QuoteIdentifier(databaseName));
        }

        /// <summary>
        /// Version of the server behind ConnectionProvider, e.g. "15.4".
        /// </summary>
        public static string GetVersion()
        {
            using (var connection = ConnectionProvider.OpenConnection())
            using (var command = new NpgsqlCommand("SHOW server_version", connection))
            {
                return (string)command.ExecuteScalar();
            }
        }

        private static void ExecuteOnServer(ServerConnection server, string sql)
        {
            using (var connection = Open(server.GetConnectionString(MaintenanceDatabase)))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        // A database name is an identifier, which PostgreSQL takes in double quotes, not as a
        // parameter.
        private static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
