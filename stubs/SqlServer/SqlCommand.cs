// Stand-in for SQL Server's System.Data.SqlClient.SqlCommand: runs the statement, translated from T-SQL, on PostgreSQL.
using Npgsql;

namespace System.Data.SqlClient
{
    public sealed class SqlCommand : IDisposable
    {
        private NpgsqlCommand _command;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; } = CommandType.Text;

        /// <summary>Seconds to wait for the statement; 0 waits without limit.</summary>
        public int CommandTimeout { get; set; } = 30;

        public SqlConnection Connection { get; set; }

        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public int ExecuteNonQuery() => SqlException.Run(() => Prepare().ExecuteNonQuery());

        public SqlDataReader ExecuteReader() => SqlException.Run(() => new SqlDataReader(Prepare().ExecuteReader()));

        private NpgsqlCommand Prepare()
        {
            _command?.Dispose();
            // SqlClient sends the text to SQL Server unchanged, but this stub translates it for
            // PostgreSQL, and a stored procedure goes to the translator with its parameter names.
            var text = CommandType == CommandType.StoredProcedure
                ? TSqlTranslator.Procedure(CommandText, Parameters.Select(p => p.ParameterName))
                : TSqlTranslator.Translate(CommandText, Connection.PrimaryKey);
            _command = new NpgsqlCommand(text, Connection.Inner) { CommandTimeout = CommandTimeout };
            foreach (var parameter in Parameters)
            {
                _command.Parameters.Add(parameter.ToNpgsql());
            }
            return _command;
        }

        public void Dispose()
        {
            _command?.Dispose();
            _command = null;
        }
    }
}
