// Stand-in for SQL Server's System.Data.SqlClient.SqlConnection: a connection to PostgreSQL through Npgsql
// (the connection string is Npgsql's: Host/Server, Database, Username/User Id, Password).
using Npgsql;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : IDisposable
    {
        // SQL Server's datetime takes a DateTime whatever its Kind; Npgsql does the same in its legacy timestamp mode.
        static SqlConnection() => AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

        public SqlConnection(string connectionString)
        {
            Inner = new NpgsqlConnection(connectionString);
        }

        internal NpgsqlConnection Inner { get; }

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> PrimaryKeys = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>The table's primary-key columns, comma-separated (null for none), read once from PostgreSQL's catalog on a connection of its own.</summary>
        internal string PrimaryKey(string table) => table.Length == 0 ? null : PrimaryKeys.GetOrAdd(table, name =>
        {
            using var catalog = (NpgsqlConnection)((ICloneable)Inner).Clone();
            catalog.Open();
            using var command = new NpgsqlCommand("SELECT string_agg(a.attname, ', ' ORDER BY k.n) FROM pg_index x CROSS JOIN LATERAL unnest(x.indkey) WITH ORDINALITY k(attnum, n) " +
                "JOIN pg_attribute a ON a.attrelid = x.indrelid AND a.attnum = k.attnum WHERE x.indisprimary AND x.indrelid = to_regclass(@table)", catalog);
            command.Parameters.AddWithValue("table", name);
            return command.ExecuteScalar() as string;
        });

        public string ConnectionString => Inner.ConnectionString;

        public ConnectionState State => Inner.State;

        public void Open() => SqlException.Run(() => Inner.Open());

        public void Close() => Inner.Close();

        public SqlCommand CreateCommand() => new SqlCommand(null, this);

        public void Dispose() => Inner.Dispose();
    }
}
