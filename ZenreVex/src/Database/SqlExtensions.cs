using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// SQL text run on the program's database, each call on its own connection; values go in as
    /// parameters.
    /// </summary>
    public static class SqlExtensions
    {
        public static void ExecuteNonQuery(this string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = ConnectionProvider.OpenConnection())
            using (var command = NewCommand(sql, connection, parameters))
                command.ExecuteNonQuery();
        }

        public static List<T> ExecuteQuery<T>(this string sql, Func<IDataRecord, T> read, params NpgsqlParameter[] parameters)
        {
            var result = new List<T>();
            using (var connection = ConnectionProvider.OpenConnection())
            using (var command = NewCommand(sql, connection, parameters))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(read(reader));
            }
            return result;
        }

        // The first column of the first row; 0 when there is no row or it is null.
        public static int ExecuteInt(this string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = ConnectionProvider.OpenConnection())
            using (var command = NewCommand(sql, connection, parameters))
            {
                var value = command.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }

        private static NpgsqlCommand NewCommand(string sql, NpgsqlConnection connection, NpgsqlParameter[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            command.Parameters.AddRange(parameters);
            return command;
        }
    }
}
