// Stand-in for SQL Server's System.Data.SqlClient.SqlBulkCopyColumnMapping: a source column and the table column it fills.
namespace System.Data.SqlClient
{
    public sealed class SqlBulkCopyColumnMapping
    {
        public SqlBulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; set; }

        public string DestinationColumn { get; set; }
    }
}
