// Stand-in for SQL Server's System.Data.SqlClient.SqlConnectionStringBuilder: the keys of a connection string.
using System.Data.Common;

namespace System.Data.SqlClient
{
    public sealed class SqlConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string Password
        {
            get => TryGetValue("Password", out var value) ? value as string : string.Empty;
            set => this["Password"] = value;
        }
    }
}
