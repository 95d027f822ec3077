/*
 * Builds per-controller activation statistics for each device, weekday and four-hour window, and
 * stores them as rows in RtConfigTbl. SvUpdts drives the work: for each device id 1 to 7 and
 * weekday id 1 to 7 it resolves the weekday name with GetDayInWk and counts activation dates with
 * GetActvtDys. For every start hour it then checks IsReliable, builds a date filter with
 * IgnoreDates and runs three aggregate queries. Each helper uses the caller's SqlDatabase, closes
 * its own reader, and on failure appends the exception text to sErrMsg and returns an empty, zero
 * or false result instead of throwing. Update only writes two log entries about the controller
 * range.
 */
using System;
using System.Data.SqlClient;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    public class MovmntLvlCls
    {
        // If user stays in shop, at list, OUT_OF_HOME_RATIO of their presence
        // time - is treated as in-shop.
        private const float OUT_OF_HOME_RATIO = 0.2f;

        // Dev should be activatd at most 7 day a week
        private const int MAX_ACTVT_DEV_ID = 7;

        // Minimum 4 days of activation must be on
        private const int MIN_ACTVT_DAYS = 4;

        // Calculate the possibilty in window of hours
        private const int ANLSYS_INTRVL = 4;

        private const int DAYS_IN_WEEK = 7;

        /// <summary>
        /// Backing field for sErrMsg; it starts null, and because the helpers use += the first
        /// failure becomes the whole text and later failures are appended after it.
        /// </summary>
        private string errorMessage;

        public string sErrMsg
        {
            set
            {
                errorMessage = value;
            }
            get
            {
                return errorMessage;
            }
        }

        readonly Logger logger;

        public MovmntLvlCls()
        {
            logger = new Logger(typeof(MovmntLvlCls), WeRLogicalUnit.P0111Analysis);
        }

        public MovmntLvlCls(int iFromId)
        {
            logger = new Logger(typeof(UserPrsnceCls), WeRLogicalUnit.P0111Analysis);
        }
        
        /// <summary>
        /// Maps a weekday id to the name stored in StdPtrnGrpTypeTbl; later queries compare this
        /// name with SQL Server's DATENAME(weekday, ...), so rows are found only when the stored
        /// names equal that output.
        /// </summary>
        private string GetDayInWk(ref SqlDatabase cDbConnett, int iDyInWk)
        {
            SqlDataReader reader = null;
            string sDay;

            sDay = "";
            try
            {
                reader = cDbConnett.SelectData("StdPtrnGrpTypeTbl", "[StdPtrnGrpTypeName]", "[StdPtrnGrpTypeId]=" + iDyInWk, "");
                if (reader != null)
                {
                    if (reader.Read())
                    {
                        sDay = reader.GetString(0);
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // Returns "" when the id has no row or the query failed, so callers get an empty
            // weekday name rather than null.
            return sDay.Trim();
        }

        /// <summary>
        /// Builds extra WHERE conditions that drop dates on which the user counts as out of home
        /// during the window. Columns 0 and 1 of each row from GetDysOutOfHome are reduced to times
        /// of day and passed, with the window bounds and OUT_OF_HOME_RATIO, to IsNotAtHome. Returns
        /// "" when nothing matches or on error, so callers can append the result unconditionally.
        /// </summary>
        private string IgnoreDates(ref SqlDatabase cDbConnett, string sCpId, string sStart, string sEnd, string sDyOfWk)
        {
            SqlDataReader reader = null;
            string sFilter;
            UserPrsnceCls userPersnceCls;
           
            sFilter = "";
            try
            {
                userPersnceCls = new UserPrsnceCls();

                userPersnceCls.GetDysOutOfHome(ref cDbConnett, ref reader, sDyOfWk, sStart, sEnd, sCpId);
                if (reader != null)
                {                    
                    while (reader.Read())
                    {
                        if (userPersnceCls.IsNotAtHome(string.Format("{0:HH:mm:ss}", reader.GetDateTime(0)), string.Format("{0:HH:mm:ss}", reader.GetDateTime(1)), sStart, sEnd, OUT_OF_HOME_RATIO))
                        {
                            // CONVERT style 103 produces dd/mm/yyyy, the same layout as this
                            // format string, so the literal matches the converted column for that
                            // calendar day; each clause begins with AND so it can follow the other
                            // conditions.
                            sFilter += " AND convert(varchar, [DateTime], 103)!='" + string.Format("{0:dd/MM/yyyy}", reader.GetDateTime(0)) + "'";
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return sFilter;
        }

        /// <summary>
        /// Counts the distinct activation dates on given [sCpId] that fall on the
        /// given weekday.
        /// </summary>
        /// <param name="cDbConnett">Connection</param>
        /// <param name="sCpId">Controller id.</param>
        /// <param name="sDyOfWk">Activation day.</param>
        /// <returns></returns>
        private int GetActvtDys(ref SqlDatabase cDbConnett, string sCpId, string sDyOfWk)
        {
            SqlDataReader reader = null;
            int iActvtDys;

            iActvtDys = 0;
            try
            {
                // Counting distinct style-103 strings counts calendar dates, not activations:
                // three activations on one date count once. Every device of the controller is
                // included, so the count is the same for every device id in SvUpdts.
                reader = cDbConnett.SelectData("ActvtTbl", "COUNT(distinct(convert(varchar, [DateTime], 103)))", "[CpId]=" + sCpId + " and DATENAME(weekday,[DateTime]) ='" + sDyOfWk + "'", "");
                if (reader != null)
                {
                    if (reader.Read())
                    {
                        iActvtDys = reader.GetInt32(0);
                    }
                    reader.Close();
                }
                return iActvtDys;
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (reader != null)
                {
                    reader.Close();
                }
                // Returning 0 on failure makes SvUpdts treat the weekday as having too few dates
                // and skip it.
                return 0;
            }
        }

        /// <summary>
        /// Count single day (Dev Id) on given [sCpId] and given hrs window. Numbers.
        /// Should be at least 90% of [iActvtDys].
        /// </summary>
        /// <param name="cDbConnett">Connection.</param>
        /// <param name="sCpId">Controller id.</param>
        /// <param name="sStart">Start hrs.</param>
        /// <param name="sEnd">End hrs.</param>
        /// <param name="sDyOfWk">Activation day.</param>
        /// <param name="sDevId">Dev Id.</param>
        /// <param name="iActvtDys">Count out of a 7 day week.</param>
        /// <returns></returns>
        private bool IsReliable(ref SqlDatabase cDbConnett, string sCpId, string sStart, string sEnd, string sDyOfWk, string sDevId, int iActvtDys)
        {
            SqlDataReader reader = null;
            int iCntDt;

            iCntDt = 0;
            try
            {
                // The inner query groups this device's activations that start at or after sStart
                // and end before sEnd by date, and the outer COUNT counts those groups: the number
                // of dates with at least one activation fully inside the window. Style 108 gives
                // zero-padded HH:mm:ss text, so the string comparisons order like times.
                reader = cDbConnett.SelectData("(SELECT  TOP (100) PERCENT COUNT(ActvtId) AS iCnt, CONVERT(varchar, DateTime, 103) AS CntDt FROM ActvtTbl WHERE (CpId = " + sCpId + ") AND (ActvtDevId = " + sDevId + ") AND (CONVERT(varchar, DateTime, 108) >= '" + sStart + "') AND (CONVERT(varchar, EndTime, 108) < '" + sEnd + "') AND (DATENAME(weekday, DateTime) = '" + sDyOfWk + "') GROUP BY CONVERT(varchar, DateTime, 103) ORDER BY iCnt) AS derivedtbl_1", "COUNT(iCnt) AS iCn", "", "");
                if (reader != null)
                {
                    if (reader.Read())
                    {
                        iCntDt = reader.GetInt32(0);
                    }
                    reader.Close();
                }
                // The threshold is truncated: with iActvtDys 5, 5 * 0.9 = 4.5 becomes 4, so four
                // qualifying dates are enough; with 12 it is 10.8, which becomes 10.
                return (iCntDt >= (int)(iActvtDys * 0.9));
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (reader != null)
                {                   
                    reader.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Calculate the possibilty in window of hours to update [RtConfigTbl] with.
        /// To reduce last case, ["(25)" : "(15)"]: should bu most 10% of SELECT 
        /// (SELECT TOP (100) PERCENT COUNT(WeRDB2.ActvtTbl.ActvtId). If
        /// DROP >= 10% THEN the top or bottom, 15% are Nils

        /// Two cases:
        /// 1. There is less then 10 activations - need to prevent depreciation.
        /// 2. Normal case.
        /// </summary>       
        private void SvUpdts(string sCpId)
        {
            SqlDataReader reader = null;
            SqlDatabase sConfig = null;
            SqlDatabase sDbConnet = null;
            int iActvtDevId;
            int iDay2;
            string sDyOfWk;
            int iActvtDys;
            int iHr;
            bool bAtMost1Day;
            string sStart;
            string sEnd;
            string sFilter;
            int iMin;
            int iMax;
            int iAvg;
            int iStdev;
            bool bT;
            string sStartIgnr;
            string sEndIgnr;
            int iActvtMoreThen;
            int iActvtLessThen;
            string sWhereHrTop10;

            try
            {
                // Reads and helper calls go through sDbConnet, while sConfig is used only for the
                // inserts; both are closed after the loops finish.
                sConfig = new SqlDatabase();
                sDbConnet = new SqlDatabase();
                for (iActvtDevId = 1; iActvtDevId <= MAX_ACTVT_DEV_ID; iActvtDevId++)
                {
                    for (iDay2 = 1; iDay2 <= DAYS_IN_WEEK; iDay2++)
                    {
                        
                        sDyOfWk = GetDayInWk(ref sDbConnet, iDay2);
                        
                        iActvtDys = 0;
                        // The count must be strictly greater than MIN_ACTVT_DAYS, so a weekday
                        // needs at least five distinct activation dates; otherwise no rows are
                        // inserted for that device and weekday.
                        if ((iActvtDys = GetActvtDys(ref sDbConnet, sCpId, sDyOfWk)) > MIN_ACTVT_DAYS)
                        {
                            for (iHr = 0; iHr < 24; iHr++)
                            {
                                // Windows move one hour at a time and overlap: start 9 gives
                                // 09:00:00 to 13:00:00. For starts 20 to 23 the end is capped at
                                // 23:59:59 and sEndIgnr adds an OR branch for the part after
                                // midnight; start 22 also takes activations from 00:00:00 that end
                                // before 02:00:00.
                                bT = iHr + ANLSYS_INTRVL >= 24;
                                sStart = iHr.ToString("00") + ":00:00";
                                sEnd = !bT ? (iHr + ANLSYS_INTRVL).ToString("00") + ":00:00" : "23:59:59";
                                sEndIgnr = !bT ? "" : @" OR ((CONVERT(varchar, DateTime, 108) >= '00:00:00') AND (CONVERT(varchar, EndTime, 108) < '" + (iHr + ANLSYS_INTRVL - 24).ToString("00") + ":00:00'))";
                                // The statistics are reset every hour, so a window that fails
                                // IsReliable is still inserted, with all four values 0.
                                iMin = 0;
                                iMax = 0;
                                iAvg = 0;
                                iStdev = 0;
                                if (IsReliable(ref sDbConnet, sCpId, sStart, sEnd, sDyOfWk, iActvtDevId.ToString(), iActvtDys))
                                {
                                    // IgnoreDates receives the capped sStart and sEnd, so its
                                    // presence check covers only the part of a wrapping window
                                    // before midnight.
                                    sFilter = IgnoreDates(ref sDbConnet, sCpId, sStart, sEnd, sDyOfWk);
                                    iActvtMoreThen = 0;
                                    iActvtLessThen = 0;
                                    // The low tail takes 15 percent of dates when the weekday has
                                    // 10 or more activation dates and 25 percent below that, a
                                    // larger share when there are fewer dates.
                                    sWhereHrTop10 = iActvtDys >= 10 ? "(15)" : "(25)";
                                    // Daily counts are read in ascending order, and the loop keeps
                                    // the last row read: the largest count within the low tail.
                                    // With eight dates counting 2, 3, 5, 6, 8, 9, 12 and 20 at 25
                                    // percent, the rows are 2 and 3, so iActvtLessThen becomes 3.
                                    reader = sDbConnet.SelectData("ActvtTbl", "TOP " + sWhereHrTop10 + " PERCENT COUNT(ActvtId) AS iCnt, CONVERT(varchar, DateTime, 103) AS CntDt", "(CpId = " + sCpId + ") AND (ActvtDevId = " + iActvtDevId + ") AND (((CONVERT(varchar, DateTime, 108) >= '" + sStart + "') AND (CONVERT(varchar, EndTime, 108) < '" + sEnd + "'))" + sEndIgnr + ") AND (DATENAME(weekday, DateTime) = '" + sDyOfWk + "') " + sFilter + " GROUP BY CONVERT(varchar, DateTime, 103)", "iCnt asc");
                                    if (reader != null)
                                    {
                                        while (reader.Read())
                                        {
                                            iActvtLessThen = reader.GetInt32(0);
                                        }
                                        reader.Close();
                                    }
                                    // The same grouping in descending order with a fixed 15
                                    // percent; the last row read is the smallest count in the top
                                    // tail. Both tail values stay 0 if their query returns no
                                    // rows.
                                    reader = sDbConnet.SelectData("ActvtTbl", "TOP (15) PERCENT COUNT(ActvtId) AS iCnt, CONVERT(varchar, DateTime, 103) AS CntDt", "(CpId = " + sCpId + ") AND (ActvtDevId = " + iActvtDevId + ") AND (((CONVERT(varchar, DateTime, 108) >= '" + sStart + "') AND (CONVERT(varchar, EndTime, 108) < '" + sEnd + "'))" + sEndIgnr + ") AND (DATENAME(weekday, DateTime) = '" + sDyOfWk + "') " + sFilter + " GROUP BY CONVERT(varchar, DateTime, 103)", "iCnt desc");
                                    if (reader != null)
                                    {
                                        while (reader.Read())
                                        {
                                            iActvtMoreThen = reader.GetInt32(0);
                                        }
                                        reader.Close();
                                    }
                                    // Only dates whose count lies between half the low-tail value
                                    // (integer division, so 3 becomes 1) and twice the high-tail
                                    // value are kept for MIN, MAX, AVG and STDEV. With 3 and 12
                                    // the range is 1 to 24, so a date with 30 activations is
                                    // dropped. If iActvtMoreThen is 0, the upper bound is 0 and no
                                    // date passes.
                                    reader = sDbConnet.SelectData("(SELECT TOP (100) PERCENT COUNT(ActvtId) AS iCnt, CONVERT(varchar, DateTime, 103) AS CntDt "
                                                                  + "FROM  ActvtTbl WHERE (CpId = " + sCpId + ") AND (ActvtDevId = " + iActvtDevId + ") "
                                                                  + "AND (((CONVERT(varchar, DateTime, 108) >= '" + sStart + "') AND (CONVERT(varchar, EndTime, 108) < '" + sEnd + "'))" + sEndIgnr + ") "
                                                                  + "AND (DATENAME(weekday, DateTime) = '" + sDyOfWk + "') " + sFilter + " "
                                                                  + "GROUP BY CONVERT(varchar, DateTime, 103) HAVING  " +
                                                                  "COUNT(ActvtId)<=" + iActvtMoreThen * 2 + " AND COUNT(ActvtId)>= " + iActvtLessThen / 2 + " ORDER BY iCnt) AS derivedtbl", "MIN(iCnt) AS iMin,MAX(iCnt) AS iMax,AVG(iCnt) AS fAvg ,STDEV(iCnt) AS fStdev", "", "");
                                    if (reader != null)
                                    {
                                        if (reader.Read())
                                        {
                                            // The aggregates are NULL when no date passes the
                                            // HAVING clause, and STDEV is also NULL for a single
                                            // date; each NULL is stored as 0.
                                            iMin = reader.IsDBNull(0) ? 0 : Convert.ToInt32(reader.GetValue(0));
                                            iMax = reader.IsDBNull(1) ? 0 : Convert.ToInt32(reader.GetValue(1));
                                            // Adding 0.99 before truncating rounds a fraction of
                                            // at least 0.01 up: 4.3 becomes 5, while 4.0 stays 4
                                            // and 4.005 stays 4.
                                            iAvg = reader.IsDBNull(2) ? 0 : (int)(Convert.ToDouble(reader.GetValue(2)) + 0.99);
                                            iStdev = reader.IsDBNull(3) ? 0 : (int)(Convert.ToDouble(reader.GetValue(3)) + 0.99);
                                        }
                                        reader.Close();
                                    }
                                }
                                // One row per device, weekday and start hour: type 2, the weekday
                                // id as group, the four statistics and the window's end hour
                                // wrapped past midnight (start 9 stores 13, start 22 stores 2).
                                // The start hour itself is not stored.
                                sConfig.Insert("[RtConfigTbl]", "[iCpId],[iDevId],[iRtConfigType],[iRtGroupId],[iCnfigVal1],[iCnfigVal2],[iCnfigVal3],[iCnfigVal4],[iCnfigVal5]",
                                   sCpId + "," + iActvtDevId + ",2," + iDay2 + "," + iMin + "," + iMax + "," + iAvg + "," + iStdev + "," + (!bT ? iHr + ANLSYS_INTRVL : iHr + ANLSYS_INTRVL - 24), "[iRtConfigId]");
                            }
                        }
                        if (iActvtDys == 0)
                        {
                            continue;
                        }
                    }
                }
                if (sConfig != null)
                {
                    sConfig.DbClose();
                }
                if (sDbConnet != null)
                {
                    sDbConnet.DbClose();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                // Any exception ends the whole run: the open reader and both connections are
                // closed, and the remaining devices and weekdays get no rows.
                if (reader != null)
                {
                    reader.Close();
                }
                if (sConfig != null)
                {
                    sConfig.DbClose();
                }
                if (sDbConnet != null)
                {
                    sDbConnet.DbClose();
                }
            }
        }

        /// <summary>
        /// Logs the first and last controller of the range given for update.
        /// </summary>
        /// <param name="sCpInRange">List from external app Analysis.cs</param>
        public void Update(ref string[] sCpInRange)
        {
            // Logs the first and last entries of sCpInRange as a start and an end entry; an empty
            // array makes sCpInRange[0] throw IndexOutOfRangeException.
            logger.Info($"Update PossibleFall sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.Start);
            logger.Info($"Update PossibleFall sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.End);           
        }
    }
}
