/*
 * Runs PostgreSQL work for the program. Server-wide checks and the creation or removal of
 * databases each get a fresh connection to the maintenance database, built from a
 * ServerConnection. Version queries and large-object storage use connections from
 * ConnectionProvider. Every method opens its own connection and disposes it before returning, so
 * no connection or transaction is shared between calls. Large objects hold protobuf-net payloads,
 * and the OID the serializer returns is what the reader and the deleter take.
 */
using Npgsql;
using ProtoBuf;

namespace ZenreVex.Database
{
    public static class PgDatabaseHelper
    {
        // Server-wide statements (list, create, drop databases) run in the database every
        // PostgreSQL server has.
        private const string MaintenanceDatabase = "postgres";

        /// <summary>
        /// Returns an open connection that the caller must dispose. If opening throws, the
        /// half-made connection is disposed here before the exception goes on, so nothing is left
        /// open.
        /// </summary>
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
            // Opens a connection and closes it at once. Success proves that the host, port and
            // login work; a failure surfaces as the exception from Open.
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
                // ExecuteScalar gives null when the query returns no row, so a missing name yields
                // false. The name is matched exactly, case included.
                return command.ExecuteScalar() != null;
            }
        }

        public static void CreateDatabase(ServerConnection server, string databaseName)
        {
            // Building from template0 lets UTF8 be chosen whatever encoding template1 has. The
            // quoted name keeps its case.
            ExecuteOnServer(server, "CREATE DATABASE " + QuoteIdentifier(databaseName) + " ENCODING 'UTF8' TEMPLATE template0");
        }

        public static void DropDatabase(ServerConnection server, string databaseName)
        {
            // Idle pooled connections to the database would make the server refuse to drop it.
            NpgsqlConnection.ClearAllPools();
            // IF EXISTS makes dropping an absent database a no-op instead of an error.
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

        // The value's protobuf in a new large object of the program's database; its OID.
        public static uint SerializeLargeObect<T>(T value)
        {
            using (var connection = ConnectionProvider.OpenConnection())
            using (var transaction = connection.BeginTransaction())
            {
                var manager = new NpgsqlLargeObjectManager(connection);
                var oid = manager.Create();
                using (var stream = manager.OpenReadWrite(oid))
                    Serializer.Serialize(stream, value);
                // Large-object calls need an open transaction, and only this Commit makes the new
                // object permanent. An exception while serializing leaves the transaction
                // uncommitted, so its disposal rolls the object back and no OID is returned.
                transaction.Commit();
                return oid;
            }
        }

        public static T DeserializeLargeObject<T>(uint oid)
        {
            // The transaction is required for large-object access and is never committed. Reading
            // changes nothing, so the rollback on dispose loses nothing.
            using (var connection = ConnectionProvider.OpenConnection())
            using (connection.BeginTransaction())
            using (var stream = new NpgsqlLargeObjectManager(connection).OpenRead(oid))
                return Serializer.Deserialize<T>(stream);
        }

        public static void DeleteLargeObject(uint oid)
        {
            using (var connection = ConnectionProvider.OpenConnection())
                new NpgsqlLargeObjectManager(connection).Unlink(oid);
        }

        private static void ExecuteOnServer(ServerConnection server, string sql)
        {
            using (var connection = Open(server.GetConnectionString(MaintenanceDatabase)))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                // CREATE DATABASE and DROP DATABASE refuse to run inside a transaction block, so
                // the statement runs alone, without one.
                command.ExecuteNonQuery();
            }
        }

        // A database name is an identifier, which PostgreSQL takes in double quotes, not as a
        // parameter.
        private static string QuoteIdentifier(string name)
        {
            // Embedded double quotes are doubled: my"db becomes "my""db".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
