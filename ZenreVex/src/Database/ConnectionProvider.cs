using System;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// Hands out connections to the program's database; the start assigns ConfigDbServer.I here.
    /// </summary>
    public static class ConnectionProvider
    {
        public static IConnectionProvider IConnectionProvider { get; set; }

        public static NpgsqlConnection OpenConnection()
        {
            if (IConnectionProvider == null)
                throw new InvalidOperationException("No database connection is configured: ConnectionProvider.IConnectionProvider is not set.");

            return PgDatabaseHelper.Open(IConnectionProvider.ConnectionString);
        }
    }
}
