/*
 * Holds a PostgreSQL server's login details, serialized by protobuf-net under fixed member
 * numbers, and turns them into Npgsql connection strings for any database on that server.
 */
using Npgsql;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// Where a PostgreSQL server listens and whom to log in as; stored inside ConfigDbServer.
    /// </summary>
    [ProtoContract]
    public class ServerConnection
    {
        [ProtoMember(1)]
        public string Host;

        [ProtoMember(2)]
        public int Port;

        [ProtoMember(3)]
        public string User;

        [ProtoMember(4)]
        public string Password;

        public string GetConnectionString(string database)
        {
            // The builder quotes values that contain separators such as ';'.
            return new NpgsqlConnectionStringBuilder
            {
                Host = Host,
                Port = Port,
                Username = User,
                Password = Password,
                Database = database
            }.ConnectionString;
        }

        public override string ToString()
        {
            // Leaves the password out, e.g. admin@localhost:5432.
            return User + "@" + Host + ":" + Port;
        }
    }
}
