using System;
using System.Threading.Tasks;
using Npgsql;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    public static class DatabaseLoader
    {
        // The bundled server may still be starting, so a refused connection is tried again a few
        // times, a second apart, before the start gives up.
        private const int ConnectAttempts = 5;

        /// <summary>
        /// Starts the bundled server when it is the one in use and not running, then waits until
        /// the configured server accepts a connection.
        /// </summary>
        public static async Task LoadAsync(ILoadStatusObserver observer)
        {
            var config = ConfigDbServer.I;
            if (!config.IsUsingCustomServer && !PgBundledServerHelper.IsServerActive(config.DataDirectory, LogSessions.Database))
            {
                observer.OnStatusChanged("Starting database server...");
                await Task.Run(() => PgBundledServerHelper.StartServer(config.DataDirectory, config.BundledServerConnection.Port));
            }

            var server = config.ServerConnection;
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    await Task.Run(() => PgDatabaseHelper.CheckServerConnection(server));
                    LogSessions.Database.LogMessage("Connected to database server " + server);
                    return;
                }
                catch (Exception e) when (attempt < ConnectAttempts && (e is NpgsqlException || e is TimeoutException))
                {
                    LogSessions.Database.LogException("Can't connect to database server " + server + ", attempt " + attempt, e);
                    observer.OnStatusChanged("Connecting to database... (attempt " + (attempt + 1) + ")");
                    await Task.Delay(1000);
                }
            }
        }

        public static async Task CreateDatabaseIfNotExists(string databaseName, ServerConnection server, ILoadStatusObserver observer)
        {
            if (await Task.Run(() => PgDatabaseHelper.DatabaseExists(databaseName, server)))
                return;

            observer.OnStatusChanged("Creating database...");
            LogSessions.Database.LogMessage("Creating database " + databaseName);
            await Task.Run(() => PgDatabaseHelper.CreateDatabase(server, databaseName));
        }
    }
}
