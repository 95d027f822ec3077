using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.EnvironmentVariables;

namespace WeR.DataAccess
{
    /// <summary>
    /// Runs one statement on the database of the setting ConnectionString through System.Data.SqlClient, as SqlDatabase
    /// does; parameters are named @name and given as (name, value) pairs, a null value going as NULL.
    /// </summary>
    public static class SqlDataAccess
    {
        /// <summary>
        /// Read again on every call; each statement opens its own connection with the value current
        /// at that moment.
        /// </summary>
        public static string ConnectionString =>
            ConfigurationReaderHandler.Instance.GetValue<string>(EnvironmentVariableTypesEnum.Configuration, string.Empty, ConfigurationProviderTypesEnum.AppConfig);

        /// <summary>Each row of the statement's result, read by <paramref name="read"/>.</summary>
        public static List<T> Query<T>(string sql, Func<SqlDataReader, T> read, params (string Name, object Value)[] parameters)
        {
            // Command opens the connection; the using blocks close it, after the reader, when the
            // rows have been read.
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = Command(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                var rows = new List<T>();
                while (reader.Read())
                {
                    // read is called once per row while the reader sits on it, so it must copy
                    // values out rather than keep the reader.
                    rows.Add(read(reader));
                }
                return rows;
            }
        }

        /// <summary>The first row of the statement's result, or the type's default when it has none.</summary>
        public static T QueryFirst<T>(string sql, Func<SqlDataReader, T> read, params (string Name, object Value)[] parameters)
        {
            // All rows are read before the first is taken, so the statement should limit its own
            // result.
            return Query(sql, read, parameters).FirstOrDefault();
        }

        /// <summary>The first column of the first row, converted to <typeparamref name="T"/>; the default when there is none or it is NULL.</summary>
        public static T Scalar<T>(string sql, params (string Name, object Value)[] parameters)
        {
            // A NULL in the first column and an empty result both give default(T).
            return QueryFirst(sql, r => r.Value<T>(0), parameters);
        }

        /// <summary>Runs a statement that returns no rows; the number of rows it touched.</summary>
        public static int Execute(string sql, params (string Name, object Value)[] parameters)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = Command(connection, sql, parameters))
            {
                // ADO.NET gives -1 here when the statement reports no row count.
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The statement's result as a table.</summary>
        public static DataTable Table(string sql, params (string Name, object Value)[] parameters)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = Command(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                var table = new DataTable();
                // Load reads every row before the reader and connection are disposed, so the table
                // outlives them.
                table.Load(reader);
                return table;
            }
        }

        /// <summary>The column's value converted to <typeparamref name="T"/> (enums from their number or name); the default when NULL.</summary>
        public static T Value<T>(this SqlDataReader reader, string column) => reader.Value<T>(reader.GetOrdinal(column));

        public static T Value<T>(this SqlDataReader reader, int ordinal)
        {
            // Checked before GetValue, because converting DBNull would throw.
            if (reader.IsDBNull(ordinal))
                return default;
            var value = reader.GetValue(ordinal);
            // A nullable T converts as its underlying type; for int? and a stored 5, the
            // conversion targets int.
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
                return (T)(value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, value));
            // A value already of type T is returned unchanged; anything else goes through
            // ChangeType, which throws when it cannot convert.
            return value is T typed ? typed : (T)Convert.ChangeType(value, type);
        }

        private static SqlCommand Command(SqlConnection connection, string sql, (string Name, object Value)[] parameters)
        {
            connection.Open();
            var command = new SqlCommand(sql, connection);
            foreach (var (name, value) in parameters)
            {
                // "id" and "@id" both become "@id". Enums go as their int number, and null goes as
                // DBNull.
                command.Parameters.AddWithValue("@" + name.TrimStart('@'), value is Enum ? Convert.ToInt32(value) : value ?? DBNull.Value);
            }
            return command;
        }
    }
}
