// Stand-in for SQL Server's System.Data.SqlClient.SqlException: what the PostgreSQL server or Npgsql refused.
using System.Data.Common;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Carries only Npgsql's message and inner exception, without SqlClient's Errors or Number.
    /// </summary>
    public sealed class SqlException : DbException
    {
        private SqlException(NpgsqlException inner)
            : base(inner.Message, inner)
        {
        }

        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (NpgsqlException e)
            {
                throw new SqlException(e);
            }
        }

        internal static void Run(Action action) => Run(() => { action(); return 0; });
    }
}
