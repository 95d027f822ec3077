// Stand-in for SQL Server's System.Data.SqlClient.SqlParameter: a named value sent to PostgreSQL
// (a DataTable, SQL Server's table-valued parameter, goes as a jsonb array of row objects).
using System.Text.Json;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.SqlClient
{
    public sealed class SqlParameter
    {
        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }

        internal NpgsqlParameter ToNpgsql()
        {
            var name = ParameterName.TrimStart('@');
            if (Value is DataTable table)
            {
                var rows = table.Rows.Cast<DataRow>().Select(row => table.Columns.Cast<DataColumn>()
                    .ToDictionary(c => c.ColumnName, c => row.IsNull(c) ? null : row[c]));
                return new NpgsqlParameter(name, NpgsqlDbType.Jsonb) { Value = JsonSerializer.Serialize(rows) };
            }
            return new NpgsqlParameter(name, Value ?? DBNull.Value);
        }
    }
}
