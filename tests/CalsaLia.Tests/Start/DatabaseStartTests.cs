/*
 * Runs the database part of the program's start against a live PostgreSQL server. The tests cover
 * building a new database, rebuilding one left half made, storing live hands, retrying an
 * unreachable server and reading server state from its data folder. Every test works on the same
 * ConfigDbServer singleton and one database name, so the constructor rewrites the shared settings
 * each time and the collection attribute keeps the tests serial. Other database tests call
 * UseFreshDatabase to get an empty schema with the services registered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CalsaLiaLive.LiveActions;
using Common;
using Npgsql;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Start
{
    /// <summary>
    /// The database part of Loader.LoadAsync against the PostgreSQL server that .ci/run starts,
    /// taken as the bundled server: its address and data folder come from PGHOST, PGPORT, PGUSER
    /// and PGDATA into ConfigDbServer.
    /// </summary>
    [Collection("Database")]
    public class DatabaseStartTests
    {
        /// <summary>
        /// ConfigDbServer.I is a singleton, so changes made here last into later tests.
        /// </summary>
        private readonly ConfigDbServer config = ConfigDbServer.I;
        private readonly StatusObserver observer = new StatusObserver();

        public DatabaseStartTests()
        {
            // Each test starts in bundled mode, which undoes the custom server that the
            // unreachable-server test sets.
            config.IsUsingCustomServer = false;
            config.DataDirectory = Environment("PGDATA");
            config.BundledServerConnection.Host = Environment("PGHOST");
            config.BundledServerConnection.Port = int.Parse(Environment("PGPORT"));
            config.BundledServerConnection.User = Environment("PGUSER");
            config.DatabaseName = "calsalia_start_test";
        }

        // A fresh database of the program's schema, with the modules' services registered.
        public static void UseFreshDatabase()
        {
            // A throwaway instance is made only for its constructor, which loads the environment
            // settings into the shared config.
            var config = new DatabaseStartTests().config;
            // Dropping first lets the create succeed even when an earlier test left the database
            // behind.
            PgDatabaseHelper.DropDatabase(config.ServerConnection, config.DatabaseName);
            PgDatabaseHelper.CreateDatabase(config.ServerConnection, config.DatabaseName);
            // The connection provider must be set before UpdateDatabase, which builds the schema
            // through it. Module Initialize comes last, so the services are registered over the
            // new database.
            ConnectionProvider.IConnectionProvider = config;
            DatabaseService.UpdateDatabase();
            new ZenreVexModule().Initialize();
        }

        private static string Environment(string name)
        {
            // Fails with the variable's name instead of letting int.Parse or the connection fail
            // later on a null value.
            return System.Environment.GetEnvironmentVariable(name)
                ?? throw new InvalidOperationException(name + " is not set: the database tests need the PostgreSQL server that .ci/run starts");
        }

        [Fact]
        public async Task Start_BuildsAFreshDatabase()
        {
            // With no database at all, LoadAsync and the create step take the path of a first run.
            PgDatabaseHelper.DropDatabase(config.ServerConnection, config.DatabaseName);

            // The same steps, in the same order, as Loader.LoadAsync.
            await DatabaseLoader.LoadAsync(observer);
            // An existing database without a built schema would be dropped and created again;
            // right after the load this case must not arise.
            var doCreateDatabase = PgDatabaseHelper.DatabaseExists(config.DatabaseName, config.ServerConnection)
                && !DatabaseService.IsBuilt(config.ServerConnection, config.DatabaseName);
            Assert.False(doCreateDatabase);
            // Runs on a new database, as the loader does, so it reports the Creating database
            // status that is checked below.
            await DatabaseLoader.CreateDatabaseIfNotExists(config.DatabaseName, config.ServerConnection, observer);
            ConnectionProvider.IConnectionProvider = config;
            // UpdateDatabase runs on a task, as it does during start, so the schema build is off
            // the calling thread.
            await Task.Factory.StartNew(DatabaseService.UpdateDatabase);
            var version = PgDatabaseHelper.GetVersion();

            Assert.Contains("Creating database...", observer.Statuses);
            Assert.True(DatabaseService.IsBuilt(config.ServerConnection, config.DatabaseName));
            // GetVersion returns the server's version, which starts with its major and minor
            // numbers.
            Assert.Matches(@"^\d+\.\d+", version);
        }

        [Fact]
        public async Task HalfBuiltDatabase_IsNotBuilt_AndIsDroppedAndBuiltAgain()
        {
            PgDatabaseHelper.DropDatabase(config.ServerConnection, config.DatabaseName);
            // An empty database, created with no schema, stands for a build that stopped early.
            PgDatabaseHelper.CreateDatabase(config.ServerConnection, config.DatabaseName);
            // IsBuilt looks at the schema, not only at whether the database exists.
            Assert.False(DatabaseService.IsBuilt(config.ServerConnection, config.DatabaseName));

            PgDatabaseHelper.DropDatabase(config.ServerConnection, config.DatabaseName);
            Assert.False(PgDatabaseHelper.DatabaseExists(config.DatabaseName, config.ServerConnection));
            await DatabaseLoader.CreateDatabaseIfNotExists(config.DatabaseName, config.ServerConnection, observer);
            ConnectionProvider.IConnectionProvider = config;
            DatabaseService.UpdateDatabase();
            // A second update finds the schema current and changes nothing.
            DatabaseService.UpdateDatabase();

            Assert.True(DatabaseService.IsBuilt(config.ServerConnection, config.DatabaseName));
        }

        [Fact]
        public async Task LiveHand_IsStoredOnce_AndNotWhileAManualImportRuns()
        {
            PgDatabaseHelper.DropDatabase(config.ServerConnection, config.DatabaseName);
            await DatabaseLoader.CreateDatabaseIfNotExists(config.DatabaseName, config.ServerConnection, observer);
            ConnectionProvider.IConnectionProvider = config;
            DatabaseService.UpdateDatabase();
            new ZenreVexModule().Initialize();
            var service = new LiveAutoImportService();
            var hand = new Hand { Room = Rooms.PokerStars, GameNumber = 42, DatePlayed = new DateTime(2024, 5, 6, 7, 8, 9) };
            var liveActions = new LiveHandActions { StartHandLive = new StartHandLive { GameNumber = 42 } };

            // The first import stores the hand and marks the cache as changed after an auto
            // import.
            service.ImportLiveHand("Hand #42", hand, liveActions);
            Assert.True(Workflow.Get<PsdCache>().HasChangedAfterAutoImport());
            // The same hand again stores nothing, which the service reports as a failure.
            Assert.Throws<InvalidOperationException>(() => service.ImportLiveHand("Hand #42", hand, liveActions));
            // While a manual import runs, the live hand is skipped without an exception.
            Workflow.Get<ImportStateProvider>().IsManualImportRunning = true;
            hand.GameNumber = 43;
            service.ImportLiveHand("Hand #43", hand, liveActions);
            Workflow.Get<ImportStateProvider>().IsManualImportRunning = false;
            // This call does not throw, so the skipped import of hand 43 stored nothing; a stored
            // hand would have made this call a duplicate.
            service.ImportLiveHand("Hand #43", hand, liveActions);
        }

        [Fact]
        public async Task UnreachableServer_IsTriedAgain_ThenTheStartFails()
        {
            config.IsUsingCustomServer = true;
            // Points the custom server at the bundled host but on a port where nothing listens, so
            // every connection is refused.
            config.CustomServerConnection.Host = config.BundledServerConnection.Host;
            config.CustomServerConnection.Port = FreePort();

            // LoadAsync retries, reporting the attempt number, and rethrows the Npgsql error once
            // it gives up.
            await Assert.ThrowsAnyAsync<NpgsqlException>(() => DatabaseLoader.LoadAsync(observer));
            Assert.Contains("Connecting to database... (attempt 2)", observer.Statuses);
        }

        [Fact]
        public void ServerState_IsReadFromTheDataDirectory()
        {
            // The running server's data folder shows it as active, while a new empty folder reads
            // as inactive.
            Assert.True(PgBundledServerHelper.IsServerActive(config.DataDirectory, LogSessions.Database));
            var emptyDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Assert.False(PgBundledServerHelper.IsServerActive(emptyDirectory, LogSessions.Database));
            // Delete succeeds only because the folder is still empty.
            Directory.Delete(emptyDirectory);
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once, so the
            // port stays free but nothing serves on it.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Parse(ConfigDbServer.I.BundledServerConnection.Host), 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private class StatusObserver : ILoadStatusObserver
        {
            /// <summary>
            /// Holds the statuses in the order the loader reports them; the connection events are
            /// added as fixed strings.
            /// </summary>
            public readonly List<string> Statuses = new List<string>();

            public void OnStatusChanged(string status) => Statuses.Add(status);

            public void OnConnectionLost() => Statuses.Add("connection lost");

            public void OnReconnected() => Statuses.Add("reconnected");
        }
    }
}
