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

        public string ConnectionString => Inner.ConnectionString;

        public ConnectionState State => Inner.State;

        public void Open() => SqlException.Run(() => Inner.Open());

        public void Close() => Inner.Close();

        public SqlCommand CreateCommand() => new SqlCommand(null, this);

        public void Dispose() => Inner.Dispose();
    }
}
