/*
 * Wraps one SQL Server connection per instance and runs text commands built by joining
 * caller-supplied table names, column lists, conditions and sort clauses, where a condition gets a
 * " where " prefix only when it is non-empty. The constructor opens the connection, and the query,
 * update, delete, insert, sequence and stored-procedure methods then share it. The DbCommand field
 * holds the current command: some methods reuse it if present, others always replace it, and most
 * dispose it and reset it to null when done. Failures are mostly logged and turned into defaults
 * (0, empty string, null or false), but DeleteFromTbl lets exceptions reach the caller. Bulk copy
 * opens its own connection from the same configured string, and DbClose ends use of the shared
 * one.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.EnvironmentVariables;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;


namespace BL.Analysis.ProcessTypes
{
    public class SqlDatabase
    {
        /// <summary>
        /// One logger per instance, tagged with this type and the analysis-process logical unit.
        /// </summary>
        private readonly Logger logger = new Logger(typeof(SqlDatabase), WeRLogicalUnit.AnalysisProcess);
        /// <summary>
        /// Read once from app configuration when the type is first used, and shared by every
        /// instance and by runBulkInsert.
        /// </summary>
        public static readonly string CONECTION_STRING = ConfigurationReaderHandler.Instance.GetValue<string>(EnvironmentVariableTypesEnum.Configuration, string.Empty, ConfigurationProviderTypesEnum.AppConfig);
        /// <summary>
        /// Static, so only the first instance created in the process logs the connect message.
        /// </summary>
        private static bool firstLog = true;
        private SqlConnection DbConnection = null;
        private SqlCommand DbCommand = null;

        public SqlDatabase()
        {
            try
            {
                if (firstLog)
                {
                    // The password is masked before the string reaches the log.
                    logger.Debug($"Connecting to DB: {MaskedConnectionString()}");
                    firstLog = false;
                }

                DbConnection = new SqlConnection(CONECTION_STRING);
                DbConnection.Open();
            }
            catch (Exception e)
            {
                // A failed open is logged, not thrown, so the instance still exists and later
                // calls on it fail and are handled by their own catch blocks.
                logger.Error(e, "DbCls.Ctor", $"ERROR! Open DB. Connection-String= {MaskedConnectionString()}");
            }
        }

        /// <summary>
        /// Parses the configured string, replaces any non-empty password with asterisks and
        /// rebuilds it; if the string cannot be parsed, the empty string is logged instead.
        /// </summary>
        private static string MaskedConnectionString()
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(CONECTION_STRING);
                if (!string.IsNullOrEmpty(builder.Password))
                {
                    builder.Password = "*****";
                }
                return builder.ConnectionString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the first column of the first row as an int, or 0 when there is no row, the
        /// value is NULL or the query fails, so a real 0 and a failure look the same.
        /// </summary>
        public int GetId(string TableName, string ColumnInt, string sCondition = "")
        {
            int sol = 0;  //init the buffer
            SqlDataReader dr = null;

            try
            {
                if (sCondition != "")
                {
                    sCondition = " where " + sCondition;
                }
                // Always replaces DbCommand with a fresh command rather than reusing one.
                DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "Select " + ColumnInt + " From " + TableName + sCondition;
                dr = DbCommand.ExecuteReader();

                if (dr.Read() && !dr.IsDBNull(0))
                {
                    sol = dr.GetInt32(0);                    
                }

                DbCommand?.Dispose();
                DbCommand = null;                
                dr?.Close();
            }
            catch (Exception e)
            {
                logger.Error(e, "GetId");
                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
            }

            return sol;
        }


		/// <summary>
		/// Returns the column maximum plus one, as a next free id; for example, a maximum of 41
		/// gives 42. An empty match makes MAX return NULL, leaving sol at 0, so the result is 1. A
		/// failure skips the increment and returns 0.
		/// </summary>
		public int GetMaxId(string ColumnInt, string TableName, string sCondition)
		{
			int sol = 0;  //init the buffer
			SqlDataReader dr = null;

			try
			{
				if (sCondition != "")
				{
					sCondition = " where " + sCondition;
				}
                if (DbCommand == null)
                    DbCommand = DbConnection.CreateCommand();
                // READ UNCOMMITTED lets the read see rows from transactions that have not yet
                // committed.
                DbCommand.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED; Select Max(" + ColumnInt + ") From " + TableName + sCondition;
                dr = DbCommand.ExecuteReader();

				if (dr.Read() && !dr.IsDBNull(0))
				{
					sol = dr.GetInt32(0);
				}

				sol++;					
			}
			catch (Exception e)
			{
				logger.Error(e, "GetMaxId");
			}
            finally
            {
                // The command is disposed and nulled first, then the reader is closed, whether or
                // not the query succeeded.
                FreeResources();
                if (dr != null)
                    dr.Close();
            }
			return sol;
		}
		
		/// <summary>
		/// Same pattern as GetMaxId but without the increment, so an empty match, a NULL or a
		/// failure all return 0.
		/// </summary>
		public int GetMinId(string ColumnInt, string TableName, string sCondition)
		{
			int sol = 0;  //init the buffer
			SqlDataReader dr = null;

			try
			{
				if (sCondition != "")
				{
					sCondition = " where " + sCondition;
				}
                if (DbCommand == null)
                    DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED; Select MIN(" + ColumnInt + ") From " + TableName + sCondition;
				dr = DbCommand.ExecuteReader();

                if (dr.Read() && !dr.IsDBNull(0))
                {
                    sol = dr.GetInt32(0);
                }

                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
			}
			catch (Exception e)
			{
				logger.Error(e, "GetMinId");
                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
			}
			return sol;
		}

        /// <summary>
        /// No catch here: a failed delete throws to the caller and leaves DbCommand set. An empty
        /// condition produces no where clause, so every row of the table is deleted.
        /// </summary>
        public void DeleteFromTbl(string sTbl, string sCondition)
        {
            if (DbCommand == null)
                DbCommand = DbConnection.CreateCommand();
            if (sCondition != "")
            {
                sCondition = " where " + sCondition;
            }

            DbCommand.CommandText = "Delete from " + sTbl + sCondition;
            DbCommand.ExecuteNonQuery();
            // Logged only after the delete succeeds.
            logger.InfoDB(DbCommand.CommandText);

            DbCommand?.Dispose();
            DbCommand = null;
        }

        /// <summary>
        /// Writes the first row's value into dDtTm and otherwise leaves it unchanged, so the
        /// caller's initial value acts as the default. With a sort clause such as "Col DESC", the
        /// first row holds the largest value.
        /// </summary>
        public void GetDateTime(ref DateTime dDtTm, string TableName, string ColumnInt, string sCondition = "", string sSortColumn = "")
        {
            SqlDataReader dr = null;
            try
            {
                if (sCondition != "")
                {
                    sCondition = " where " + sCondition;
                }
                if (sSortColumn != "")
                {
                    sSortColumn = " ORDER BY " + sSortColumn;
                }
                DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;  Select " + ColumnInt + " From " + TableName + sCondition + sSortColumn;
                dr = DbCommand.ExecuteReader();

                if (dr.Read() && !dr.IsDBNull(0))
                {
                    dDtTm = dr.GetDateTime(0);
                }

                logger.InfoDB(DbCommand.CommandText);
                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
            }
            catch (Exception e)
            {
                logger.Error(e, "GetDateTime");
                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
            }
        }

        /// <summary>
        /// Returns the open reader, which the caller owns and must close. Without multiple active
        /// result sets enabled on the connection, no other command can run on this instance until
        /// it is closed. Returns null on failure.
        /// </summary>
        public SqlDataReader SelectData(string sTbl, string sColumns, string sCondition = "", string sSortColumn = "")
        {
            SqlDataReader dr = null;

            try
            {
                if (sCondition != "")
                {
                    sCondition = " where " + sCondition;
                }
                if (sSortColumn != "")
                {
                    sSortColumn = " ORDER BY " + sSortColumn;
                }

                if (DbCommand == null)
                    DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED; SELECT " + sColumns + " FROM " + sTbl + sCondition + sSortColumn;
                // Reopens the shared connection if it is closed, for example after DbClose.
                if (DbCommand.Connection.State == System.Data.ConnectionState.Closed)
                {
                    DbCommand.Connection.Open();
                }

                logger.InfoDB(DbCommand.CommandText);
                dr = DbCommand.ExecuteReader();                
                return dr;
            }
            catch (Exception e)
            {
                logger.Error(e, "SelectData", DbCommand?.CommandText ?? string.Empty);
                return null;
            }
            finally
            {
                // Runs after the reader is returned, so DbCommand is nulled and the next call
                // builds a new command.
                FreeResources();
            }
        }

        /// <summary>
        /// ColNmsAndVal is pasted in as the whole SET list, for example "A = 1, B = 'x'". Failures
        /// are logged and swallowed, so the caller cannot tell whether the update happened.
        /// </summary>
        public void UpdateTbl(string TableName, string ColNmsAndVal,string sCondition)
        {
            try
            {
                if (DbCommand == null)
                    DbCommand = DbConnection.CreateCommand();
                if (sCondition != "")
                {
                    sCondition = " where " + sCondition;
                }

                DbCommand.CommandText = "UPDATE " + TableName + " SET " + ColNmsAndVal + sCondition;
                DbCommand.ExecuteNonQuery();
                logger.InfoDB(DbCommand.CommandText);

                DbCommand?.Dispose();
                DbCommand = null;
            }
            catch (Exception e)
            {
                logger.Error(e, "UpdateTbl");
                DbCommand?.Dispose();
                DbCommand = null;
            }
        }

        /// <summary>
        /// Runs the insert on the shared connection, then asks GetIndexVal for the identity value
        /// and returns it, or 0 if either step fails.
        /// </summary>
        public int Insert(string TableName, string ColumnString, string ObjectVal,string ColumnInt = "" )
        {
            int sol = 0;
            try
            {
                if (DbCommand == null)
                    DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "Insert Into " + TableName + "(" + ColumnString + ") Values( " + ObjectVal + ")";
                DbCommand.ExecuteNonQuery();
                sol = GetIndexVal();
            }
            catch (Exception e)
            {
                logger.Error(e, "Insert");
            }
            finally
            {
                FreeResources();
            }

            return sol;
        }

        /// <summary>
        /// SCOPE_IDENTITY returns a numeric value that is NULL when no identity was generated. It
        /// is read through its string form and parsed to int, and NULL or failure gives 0.
        /// </summary>
        public int GetIndexVal()
        {
            int sol = 0;
            SqlDataReader dr = null;
            try
            {
                if (DbCommand == null)
                    DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "SELECT SCOPE_IDENTITY()";
                dr = DbCommand.ExecuteReader();

                if (dr.Read() && !dr.IsDBNull(0))
                {
                    sol = int.Parse(dr.GetValue(0).ToString());
                }

            }
            catch (Exception e)
            {
                logger.Error(e, "GetIndexVal");
            }
            finally
            {
                FreeResources();
                dr?.Close();
            }

            return sol;
        }

        /// <summary>
        /// Returns the first value as an invariant-culture string, so a decimal 3.5 becomes "3.5"
        /// whatever the thread culture. No row, NULL or failure gives an empty string.
        /// </summary>
        public string GetItem(string TableName, string ColumnInt, string sCondition = "")
        {
            string sol = "";  //init the buffer
            object curTime = null;
            SqlDataReader dr = null;

            try
            {
                if (sCondition != "")
                {
                    sCondition = " where " + sCondition;
                }
                DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "Select " + ColumnInt + " From " + TableName + sCondition;
                dr = DbCommand.ExecuteReader();

                if (dr.Read() && !dr.IsDBNull(0))
                {
                    curTime = dr.GetValue(0);
                }
                logger.InfoDB(DbCommand.CommandText);
                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
            }
            catch (Exception e)
            {
                logger.Error(e, "GetItem");
                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
            }

            if (curTime != null)
                sol = Convert.ToString(curTime, System.Globalization.CultureInfo.InvariantCulture);
            else
                sol = "";
            return sol;
        }

        /// <summary>
        /// Copies all rows of table into the server table named by table.TableName. Each column is
        /// mapped by its name to the same-named destination column. Returns false on any failure,
        /// after logging it.
        /// </summary>
        internal bool runBulkInsert(DataTable table)
        {
            try
            {
                using (SqlBulkCopy bc = new SqlBulkCopy(CONECTION_STRING))
                {
                    bc.DestinationTableName = table.TableName;

                    foreach (var column in table.Columns)
                    {
                        bc.ColumnMappings.Add(column.ToString(), column.ToString());
                    }
                    bc.WriteToServer(table);
                }
            }
            catch (Exception err)
            {
                logger.Error(err, "runBulkInsert");
                return false;
            }
            return true;
        }

        public bool updateStoredProcedure(DataTable dtDetails, string name)
        {
            bool success = false;

            for (int attempts = 0; !success && attempts < 3; attempts++)
            {
                try
                {
                    if (DbConnection.State == ConnectionState.Closed)
                    {
                        DbConnection.Open();
                    }
                    using (SqlCommand command = new SqlCommand(name, DbConnection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        // A timeout of 0 lets the procedure run with no time limit.
                        command.CommandTimeout = 0;
                        command.Parameters.AddWithValue("@Details", dtDetails);                        
                        command.ExecuteNonQuery();
                        success = true;
                    }

                }
                catch (SqlException e)
                {
                    logger.Error(e, "", $"Stored Procedure: updateStoredProcedure Error message = {e.Message}; sp_name = {name}");
                    success = false;
                    // Only SqlException triggers a retry, and the minute's wait follows every
                    // failure, including the third. Three failures take about three minutes before
                    // false is returned. Other exception types are not caught here.
                    System.Threading.Thread.Sleep(60000);
                }
            }

            return success;
        }

        /// <summary>
        /// Reports success as soon as a command can be created from the shared connection. After
        /// each failure it waits a minute, for at most ten attempts (about ten minutes), then
        /// returns false.
        /// </summary>
        public bool wait4BulkEnd()
        {
            var isConected = false;
            for (int attempts = 0; !isConected && attempts < 10; attempts++)
            {
                try
                {

                    using (SqlCommand command = DbConnection.CreateCommand())
                    {
                        isConected = true;

                    }
                }
                catch (Exception err)
                {
                    logger.Error(err, "wait4BulkEnd");
                    isConected = false;
                    System.Threading.Thread.Sleep(60000);

                }

            }
            return isConected;
        }

        /// <summary>
        /// Fetches the next value of a sequence in the dbo schema, so each call advances that
        /// sequence. Returns 0 if the fetch fails.
        /// </summary>
        public int GetSequesnce(string seqName)
        {
            int sol = 0;  //init the buffer
            SqlDataReader dr = null;

            try
            {
                if (DbCommand == null)
                    DbCommand = DbConnection.CreateCommand();
                DbCommand.CommandText = "SELECT NEXT VALUE FOR dbo." + seqName;
                dr = DbCommand.ExecuteReader();

                if (dr.Read() && !dr.IsDBNull(0))
                {
                    sol = int.Parse(dr[0].ToString());
                }

                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
            }
            catch (Exception e)
            {
                logger.Error(e, "GetSequesnce");
                DbCommand?.Dispose();
                DbCommand = null;
                dr?.Close();
            }

            return sol;
        }

        /// <summary>
        /// After this, SelectData and updateStoredProcedure reopen the connection if it is closed;
        /// the other methods do not check its state.
        /// </summary>
        public void DbClose()
        {
            FreeResources();
            DbConnection.Close();
        }


        /// <summary>
        /// Disposes and clears the current command. The returned 0 is ignored by every caller
        /// shown.
        /// </summary>
        private int FreeResources()
        {
            DbCommand?.Dispose();
            DbCommand = null;
            return 0;
        }
    }
}
