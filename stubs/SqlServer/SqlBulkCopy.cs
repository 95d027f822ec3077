// Stand-in for SQL Server's System.Data.SqlClient.SqlBulkCopy: writes a DataTable's rows into a PostgreSQL table,
// all in one transaction, each mapped column by name (all columns when none is mapped).
using Npgsql;

namespace System.Data.SqlClient
{
    public sealed class SqlBulkCopy : IDisposable
    {
        private readonly NpgsqlConnection _connection;

        public SqlBulkCopy(string connectionString)
        {
            _connection = new NpgsqlConnection(connectionString);
        }

        public string DestinationTableName { get; set; }

        public SqlBulkCopyColumnMappingCollection ColumnMappings { get; } = new SqlBulkCopyColumnMappingCollection();

        public void WriteToServer(DataTable table)
        {
            // With no mappings, columns pair by name, whereas SqlClient pairs them by position.
            var mappings = ColumnMappings.Count > 0
                ? ColumnMappings.ToList()
                : table.Columns.Cast<DataColumn>().Select(c => new SqlBulkCopyColumnMapping(c.ColumnName, c.ColumnName)).ToList();
            var text = TSqlTranslator.Translate(
                "INSERT INTO " + DestinationTableName + " (" + string.Join(",", mappings.Select(m => m.DestinationColumn)) + ") VALUES ("
                + string.Join(",", mappings.Select((m, i) => "@p" + i)) + ")");

            SqlException.Run(() =>
            {
                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }
                using var transaction = _connection.BeginTransaction();
                using var command = new NpgsqlCommand(text, _connection, transaction);
                for (int i = 0; i < mappings.Count; i++)
                {
                    command.Parameters.Add(new NpgsqlParameter { ParameterName = "p" + i });
                }
                foreach (DataRow row in table.Rows)
                {
                    for (int i = 0; i < mappings.Count; i++)
                    {
                        command.Parameters[i].Value = row[mappings[i].SourceColumn];
                    }
                    // Sends one INSERT per row, where SqlClient streams rows with its bulk-copy
                    // protocol.
                    command.ExecuteNonQuery();
                }
                transaction.Commit();
            });
        }

        public void Dispose() => _connection.Dispose();
    }
}
