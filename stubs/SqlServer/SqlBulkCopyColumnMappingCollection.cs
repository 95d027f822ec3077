// Stand-in for SQL Server's System.Data.SqlClient.SqlBulkCopyColumnMappingCollection.
using System.Collections.ObjectModel;

namespace System.Data.SqlClient
{
    public sealed class SqlBulkCopyColumnMappingCollection : Collection<SqlBulkCopyColumnMapping>
    {
        /// <summary>
        /// SqlClient also has Add overloads that take column ordinals.
        /// </summary>
        public SqlBulkCopyColumnMapping Add(string sourceColumn, string destinationColumn)
        {
            var mapping = new SqlBulkCopyColumnMapping(sourceColumn, destinationColumn);
            Add(mapping);
            return mapping;
        }
    }
}
