using System;
using System.IO;
using Common;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// Which PostgreSQL server and database the program uses: the bundled server, started from
    /// DataDirectory on BundledServerConnection.Port, or a server of the user's own.
    /// </summary>
    [ProtoContract]
    public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider
    {
        static ConfigDbServer _i;

        public static ConfigDbServer I { get => _i ?? (_i = new ConfigDbServer().Load()); }

        [ProtoMember(1)]
        public string DataDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pgsql", "data");

        [ProtoMember(2)]
        public ServerConnection BundledServerConnection = new ServerConnection { Host = "localhost", Port = 5439, User = "postgres", Password = "" };

        [ProtoMember(3)]
        public ServerConnection CustomServerConnection = new ServerConnection { Host = "localhost", Port = 5432, User = "postgres", Password = "" };

        [ProtoMember(4)]
        public bool IsUsingCustomServer;

        [ProtoMember(5)]
        public string DatabaseName = "calsalia";

        /// <summary>
        /// The server in use.
        /// </summary>
        public ServerConnection ServerConnection => IsUsingCustomServer ? CustomServerConnection : BundledServerConnection;

        public string ConnectionString => ServerConnection.GetConnectionString(DatabaseName);
    }
}
