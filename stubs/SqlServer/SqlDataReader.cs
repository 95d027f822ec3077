// Stand-in for SQL Server's System.Data.SqlClient.SqlDataReader: reads PostgreSQL rows through Npgsql.
// Numbers are read as SQL Server hands them (COUNT and SUM are int there, bigint or numeric in PostgreSQL),
// and columns are found by name whatever the case (PostgreSQL folds unquoted names to lower case).
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Npgsql;

namespace System.Data.SqlClient
{
    public sealed class SqlDataReader : DbDataReader
    {
        private readonly NpgsqlDataReader _reader;

        internal SqlDataReader(NpgsqlDataReader reader)
        {
            _reader = reader;
        }

        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override int Depth => _reader.Depth;
        public override int FieldCount => _reader.FieldCount;
        public override bool HasRows => _reader.HasRows;
        public override bool IsClosed => _reader.IsClosed;
        public override int RecordsAffected => _reader.RecordsAffected;

        /// <summary>
        /// Only Read and NextResult turn an NpgsqlException into a SqlException, while the other
        /// members let Npgsql's exceptions through.
        /// </summary>
        public override bool Read() => SqlException.Run(() => _reader.Read());
        public override bool NextResult() => SqlException.Run(() => _reader.NextResult());
        public override void Close() => _reader.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader.Dispose();
            }
            base.Dispose(disposing);
        }

        public override object GetValue(int ordinal) => _reader.GetValue(ordinal);
        public override int GetValues(object[] values) => _reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);
        public override string GetName(int ordinal) => _reader.GetName(ordinal);
        public override int GetOrdinal(string name) => _reader.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => _reader.GetDataTypeName(ordinal);
        public override Type GetFieldType(int ordinal) => _reader.GetFieldType(ordinal);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override DataTable GetSchemaTable() => _reader.GetSchemaTable();

        /// <summary>
        /// Each numeric getter converts whatever GetValue returns, so a PostgreSQL count read as
        /// long 3 gives int 3 from GetInt32. SqlClient instead throws InvalidCastException unless
        /// the column already has that type. Here an out-of-range value throws OverflowException,
        /// and DBNull throws InvalidCastException.
        /// </summary>
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture);
        public override DateTime GetDateTime(int ordinal) => _reader.GetDateTime(ordinal);
        public override string GetString(int ordinal) => _reader.GetString(ordinal);
        public override char GetChar(int ordinal) => _reader.GetChar(ordinal);
        public override Guid GetGuid(int ordinal) => _reader.GetGuid(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) =>
            _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) =>
            _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    }
}
