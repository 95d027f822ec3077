// Stand-in for SQL Server's System.Data.SqlClient.SqlParameterCollection: the parameters of a command.
using System.Collections.ObjectModel;

namespace System.Data.SqlClient
{
    public sealed class SqlParameterCollection : Collection<SqlParameter>
    {
        public SqlParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new SqlParameter(parameterName, value);
            Add(parameter);
            return parameter;
        }
    }
}
