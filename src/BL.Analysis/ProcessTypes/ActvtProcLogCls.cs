using System;
using System.Data.SqlClient;
using System.Data;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// Tracks, for the procedure named in sLogActvtTbl, how far ActvtTbl has been processed and
    /// when it is next due. The range to process is ActvtId in (iMaxLogId, iMaxActvtId].
    /// </summary>
    public class ActvtProcLogCls
    {
        #region members
        #region GetMinNextUpdateTimeDate
        #region Const
        /// <summary>
        /// The maximum sleep time in the case of updated tables
        /// It is 2^30=1,073,741,824 miliseconds, that is almost 298 Hours or 12 days
        /// </summary>
        private static double MAX_SLEEP_TIME_UPDATED = Math.Pow(2, 30);
        /// <summary>
        /// The default sleep time
        /// </summary>
        private const int DEFAULT_SLEEP_INTRVL = 120000; // two minutes in miliseconds
        #endregion
        #endregion

        #region Data Values
        /// <summary>
        /// Panel ids as strings, filled by GetCpListInRange. It is reassigned only when the range
        /// holds activity.
        /// </summary>
        public string[] sCpInRange;
        #endregion
        private readonly Logger logger;
        #region Properties
        public string sLogActvtTbl
        {
            get => field;
            set
            {
                field = value;
            }
        } = null;
        public string sErrMsg { get => field; set => field = value; }

        public int iMaxLogId {
            get => field;
            set
            {
                field=value;
            }
        }=0;

        public int iIntervVal { get => field; set => field = value; }= 0;
        
        public int iMaxActvtId
        {
            get
                => field;
            set
            {
                field = value;
            }
        } = 0;
        #endregion
        #endregion

        #region c'tor
        /// <summary>
        /// The default c'tor
        /// </summary>
        public ActvtProcLogCls()
        {
            logger = new Logger(typeof(ActvtProcLogCls), WeRLogicalUnit.Analysis);
        }
        /// <summary>
        /// Initialize the class to update log table name sActvtTbl
        /// </summary>
        /// <param name="sActvtTbl">The name of the table to update</param>
        public ActvtProcLogCls(string sActvtTbl)
        {
            logger = new Logger(typeof(ActvtProcLogCls), WeRLogicalUnit.Analysis);
            sLogActvtTbl = sActvtTbl;
            iMaxLogId = 0;
            sErrMsg = "";
        }
        #endregion

        #region Functions
        #region GetCpListInRange
        /// <summary>
        /// This function gets the list of cellular phones with activities since the last time that this procedure was executed
        /// I should update the array sCpInRange and return the size of the array (Number of cellular phones in activities)
        /// The DB connection class is SqlDatabase
        /// </summary>
        /// <returns>The size of the sCpInRange array</returns>
        public int GetCpListInRange()
        {
            SqlDataReader dbRd = null;
            SqlDatabase oDb = null;
            int iArraySize = 0, jIdx = 0;

            try
            {

                oDb = new SqlDatabase();
                // Counts the distinct panels in the half-open id range. For example, iMaxLogId 100
                // and iMaxActvtId 150 cover ids 101..150.
                dbRd = oDb.SelectData("ActvtTbl", "COUNT(DISTINCT(CpId))",
                    "( [ActvtId]>" + iMaxLogId + " AND [ActvtId]<=" + iMaxActvtId +
                    ")", "");
                if(dbRd != null)
                {
                    if(dbRd.Read())
                    {
                        iArraySize=dbRd.GetInt32(0);
                        dbRd.Close();
                    }
                }
                // Both queries use the same bounded range, so activities inserted after
                // iMaxActvtId was read enter neither the count nor the list.
                if(iArraySize>0)
                {
                    sCpInRange = new string[iArraySize];
                    dbRd = oDb.SelectData("ActvtTbl", "DISTINCT(CpId)",
                        "( [ActvtId]>" + iMaxLogId + " AND [ActvtId]<=" + iMaxActvtId +
                        ")", "");
                    while (dbRd.Read())
                    {
                        // CpId is read as int and kept as text; the consumers parse it back with
                        // int.Parse.
                        sCpInRange[jIdx++]=dbRd.GetInt32(0).ToString();
                    }
                }
                if (dbRd != null) { dbRd.Close(); }
                if (oDb != null) { oDb.DbClose(); }
                return(iArraySize);

            }
            catch (Exception ex)
            {
                logger.Error(ex, methodName: nameof(GetCpListInRange));
                if (dbRd != null) { dbRd.Close(); }
                if (oDb != null) { oDb.DbClose(); }
            }
            // Any exception ends here with 0, as if there were no panels.
            return(0);
        }
        #endregion
        #region bNeedUpdate
        /// <summary>
        /// Check if need to calculate log table then update member variables
        ///  iMaxLogId,iIntervVal
        ///  Return False if no need to update
        /// </summary>
        /// <returns></returns>
        public bool bNeedUpdate()
        {
            logger.Info($"ActvtProcLogCls bNeedUpdate()", true, MethodPhase.Start);
            SqlDataReader dbRd = null;
            SqlDatabase oDb = null;
            bool bRetVal = false;
            try
            {
                oDb = new SqlDatabase();

                // TOP (1) with ActvtProcLogId DESC picks the newest log row for this procedure.
                // Quotes in the name are doubled so it stays one literal.
                dbRd = oDb.SelectData("ActvtProcLogTbl INNER JOIN ActvtProcTbl ON ActvtProcLogTbl.ActvtProcTblId = ActvtProcTbl.ActvtProcId",
                    "TOP (1) ActvtProcLogTbl.ActvtProcMaxId,ActvtProcLogTbl.NxtUpdateTimeDate,ActvtProcTbl.iIntrvlUpdate",
                    "ActvtProcTbl.ActvtProcName ='" + sLogActvtTbl?.Replace("'", "''") + "'", "ActvtProcLogTbl.ActvtProcLogId DESC");

                DateTime dtTime = System.DateTime.Now;// Get the current system time
                // Starts true so a procedure with no log row yet counts as due. iMaxLogId and
                // iIntervVal then keep their current values, 0 after construction.
                bool UpdateNeeded = true;
                if(dbRd != null)
                {		
                    if(dbRd.Read())
                    {
                        if(dbRd.GetDateTime(1) <= dtTime)
                            // Time has expired so procedure needs to be executed for updating this table
                        {
                            sErrMsg = sErrMsg + " ; Timeout for " + sLogActvtTbl;
                            // NULL columns read as 0. An iMaxLogId of 0 makes the range start at
                            // the first activity.
                            iIntervVal = dbRd.IsDBNull(2) ? 0 : dbRd.GetInt32(2);
                            iMaxLogId = dbRd.IsDBNull(0) ? 0 : dbRd.GetInt32(0);
                            UpdateNeeded=true;
                        }
                        else
                            // No update is needed yet
                        {
                            sErrMsg = sErrMsg + " ; No need to update " + sLogActvtTbl +
                                ". Next update in " + (dbRd.GetDateTime(1)-dtTime).TotalMinutes + " minutes";
                            UpdateNeeded=false;
                        }	
                    }
                }
                if (dbRd != null) { dbRd.Close(); }
                if(UpdateNeeded)
                {
                    // Stops one below the current maximum id, so the newest activity row is left
                    // for a later run.
                    iMaxActvtId = oDb.GetMaxId("ActvtId", "ActvtTbl", "") -1;
                    //if Max > last logged id => Need to update, activities in between
                    if(iMaxActvtId>iMaxLogId)
                    {
                        sErrMsg = sErrMsg + " ; Need to update " + sLogActvtTbl;
                        bRetVal=true;
                    }
                    else
                    {
                        sErrMsg = sErrMsg + " ; No need to update " + sLogActvtTbl;
                        // Nothing new still writes a log row, which pushes NxtUpdateTimeDate
                        // iIntervVal hours ahead.
                        LogUpdate();
                    }
                }
                if (oDb != null) { oDb.DbClose(); }
            }
            catch (Exception ex)
            {
                logger.Error(ex, methodName: nameof(bNeedUpdate));
                if (dbRd != null) { dbRd.Close(); }
                if (oDb != null) { oDb.DbClose(); }
            }
            // Runs after the connection is closed. After an exception bRetVal is still false, so
            // the list is not loaded.
            if (bRetVal)
            {
                GetCpListInRange();

            }
            logger.Info($"ActvtProcLogCls bNeedUpdate()", true, MethodPhase.End);
            return bRetVal;
        }
        #endregion
        //****************************************************************************
        #region LogUpdate
        // update log table
        public void LogUpdate()
        {
            logger.Info($"Starting Calculation");
            SqlDatabase oDB = null;
            try
            {
                int iID=0;
                oDB=new SqlDatabase();
                iID = oDB.GetId("ActvtProcTbl", "ActvtProcId",
                    "ActvtProcName='" + sLogActvtTbl?.Replace("'", "''") + "'");
                DateTime dt = DateTime.Now;
                // iIntervVal is in hours; 24 sets the next update one day ahead. A negative value
                // is clamped to now, so the procedure is due at the next check.
                DateTime dtNextTime = dt.AddHours(iIntervVal);
                dtNextTime=dtNextTime<dt ? dt: dtNextTime;//This lines added to cover the problems in case iIntervVal comes up as a negative number
                oDB.DeleteFromTbl("ActvtProcLogTbl", "ActvtProcTblId=" + iID);
                oDB.Insert("ActvtProcLogTbl",
                    "ActvtProcTblId , ActvtLogTimeDate,NxtUpdateTimeDate,ActvtProcMaxId",
                    iID + ",'" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt) +
                    "','" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtNextTime) +
                    "'," + iMaxActvtId, "ActvtProcLogId");
                if (oDB != null) { oDB.DbClose(); }
            }
            catch (Exception ex)
            {
                logger.Error(ex, methodName: nameof(LogUpdate));
                if (oDB != null) { oDB.DbClose(); }
            }
        }
        #endregion
        #region GetMinNextUpdateTimeDate
        /// <summary>
        /// This function gets the minimum time to sleep as the minimum
        /// between the defined sleep time here and the next time the tables
        /// defined in the log table will be updated
        /// </summary>
        /// <returns>The time to sleep in miliseconds</returns>
        public int GetMinNextUpdateTimeDate()
        {
            // Milliseconds to sleep. Returns 120000 when there are no log rows or a table is
            // overdue. Otherwise it returns the time until the earliest due table, capped at 2^30.
            // For example, a table due in 5 minutes gives 300000. After an exception it returns 0.
            int iTimeToSleep = 0;
            SqlDatabase oDB = null;
            SqlDataReader dbRd = null;
            try
            {
                oDB=new SqlDatabase();
                // get min next time
                dbRd = oDB.SelectData("ActvtProcLogTbl", "MIN (NxtUpdateTimeDate)", 
                    "[ActvtProcTblId]!=2", "");
                if(dbRd != null && dbRd.Read() && !dbRd.IsDBNull(0))
                {
                    DateTime dtNextUpdate = dbRd.GetDateTime(0);
                    DateTime dtCurr=System.DateTime.Now;
                    if (dtNextUpdate <dtCurr)
                        // in the case that there are overdue tables then there is still the need to wait. 
                        // This wait time is set to be the default waiting time
                    {
                        iTimeToSleep = DEFAULT_SLEEP_INTRVL;
                    }
                    else
                    {
                        TimeSpan ts = dtNextUpdate.Subtract(dtCurr);
                        // The cap keeps the value inside int, so a due time further away than
                        // about 12 days wakes the caller after 2^30 ms.
                        if(ts.TotalMilliseconds>MAX_SLEEP_TIME_UPDATED)
                        {
                            iTimeToSleep=(int)MAX_SLEEP_TIME_UPDATED;
                        }
                        else
                        {
                            iTimeToSleep = (int)ts.TotalMilliseconds;
                        }
                    }
                }
                else 
                {

                    // The finally block still closes the reader and connection on this return.
                    return (DEFAULT_SLEEP_INTRVL);
                }

            }
            catch (Exception ex)
            {
                logger.Error(ex, methodName: nameof(GetMinNextUpdateTimeDate));
            }
            finally
            {
                if (oDB != null) { oDB.DbClose(); }
                if (dbRd != null) { dbRd.Close(); }
            }
            return iTimeToSleep;
        }
        #endregion
        #endregion
    }
}
