/*
 * Applies each pending fault override (rows with state 0) by zeroing all 24 interval columns of
 * daily-pattern rows whose date falls in the override's inclusive start-to-end range. For
 * overrides flagged immediate, it also empties four derived tables and resets a range of
 * process-log entries so those processes restart. Each override row is then marked state 1 so
 * later runs skip it. The reader stays open on one connection while all writes go through the
 * other. On any exception the error is logged and the reader and both connections are closed.
 */
using System;
using System.Data.SqlClient;
using Business.Analysis;

namespace BL.Analysis.ProcessTypes
{
    public class SysFaultOverrideCls
    {
        /// <summary>
        /// Lower and upper bounds, both inclusive, of the process-log ids reset by immediate
        /// overrides.
        /// </summary>
        private const int HIST_PROC_ID = 30;
        private const int PUSH_PROC_ID = 34;
        public void Update()
        {
            SqlDataReader sdr = null;
            SqlDatabase dbcCon = null;
            SqlDatabase dbcCon2 = null;
            try
            {
                dbcCon = new SqlDatabase();
                // A second connection is needed because the open reader keeps its own connection
                // busy while the loop issues updates.
                dbcCon2 = new SqlDatabase();
                sdr = dbcCon2.SelectData("[SysFaultOverrideTbl]", "[iSysFaultOverrideId],[dOverrideStartDate],[dOverrideEndDate],[iTargetId],[bImmediate]", "[iState]=0", "");
                if (sdr != null)
                {

                    while (sdr.Read())
                    {
                        UpdateAnalysisConstants.logger.Info("", $"Start running SysFaultOverride for target {(int)sdr["iTargetId"]}");
                        // A target id of 0 adds no filter, so the override covers every iCpId;
                        // target 5 gives " AND [iCpId]=5".
                        var cpSqry = ((int)sdr["iTargetId"] != 0) ? $" AND [iCpId]={(int)sdr["iTargetId"]}" : "";
                        // Both dates are formatted as yyyy-MM-dd HH:mm:ss literals, so rows
                        // exactly on either bound are included.
                        dbcCon.UpdateTbl("[DailyPatternTbl]", "[iIntrvl0]  = 0,[iIntrvl1]  = 0 ,[iIntrvl2] = 0 ,[iIntrvl3] = 0,[iIntrvl4]  = 0,[iIntrvl5]  = 0,[iIntrvl6]  = 0 ,[iIntrvl7] = 0,[iIntrvl8]  = 0,[iIntrvl9]  = 0,[iIntrvl10] = 0,[iIntrvl11] = 0,[iIntrvl12] = 0,[iIntrvl13] = 0,[iIntrvl14] = 0,[iIntrvl15] = 0,[iIntrvl16] = 0,[iIntrvl17] = 0,[iIntrvl18] = 0,[iIntrvl19] = 0,[iIntrvl20] = 0,[iIntrvl21] = 0,[iIntrvl22] = 0,[iIntrvl23] = 0", "( [dDailyPatternDt]>='" + (string.Format("{0:yyyy-MM-dd HH:mm:ss}", sdr["dOverrideStartDate"])) + "' AND [dDailyPatternDt]<='" + (string.Format("{0:yyyy-MM-dd HH:mm:ss}", sdr["dOverrideEndDate"])) + "' )" + cpSqry);
                        if ((bool)sdr["bImmediate"])
                        {
                            dbcCon.DeleteFromTbl("[DlyFncTbl]", "");
                            dbcCon.DeleteFromTbl("[DvPriodTbl]", "");
                            dbcCon.DeleteFromTbl("[HistogramTbl]", "");
                            dbcCon.DeleteFromTbl("[PeriodTbl]", "");
                            // Resets process ids 30 through 34 to a max id of 0 and schedules
                            // their next update for the current local time.
                            dbcCon.UpdateTbl("[ActvtProcLogTbl]", "[ActvtProcMaxId]=0,[NxtUpdateTimeDate]='" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + "'", "ActvtProcTblId >=" + HIST_PROC_ID + " AND ActvtProcTblId <=" + PUSH_PROC_ID);
                        }
                        // Marked only after its updates have run, so an exception leaves this
                        // override in state 0.
                        dbcCon.UpdateTbl("[SysFaultOverrideTbl]", "[iState]=1", "[iSysFaultOverrideId]=" + ((int)sdr["iSysFaultOverrideId"]));
                    }
                    sdr.Close();
                }
                if (dbcCon != null)
                {
                    dbcCon.DbClose();
                }
                if (dbcCon2 != null)
                {
                    dbcCon2.DbClose();
                }
            }
            catch (Exception ex)
            {
                UpdateAnalysisConstants.logger.Error(ex, "Update");
                if (sdr != null)
                {
                    sdr.Close();
                }
                if (dbcCon != null)
                {
                    dbcCon.DbClose();
                }
                if (dbcCon2 != null)
                {
                    dbcCon2.DbClose();
                }
            }
        }

    }

}
