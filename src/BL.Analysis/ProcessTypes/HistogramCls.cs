/*
 * Builds a 24-hour activity histogram for each id passed to Update and each device type returned
 * for it, working from DailyPatternTbl, then groups its hours into periods stored in PeriodTbl and
 * DvPriodTbl. Update fills an in-memory DataTable through UpdateHistogram, which scores every hour
 * as consistency (activity days over presence days) times reliability (presence days over total
 * days). Update then bulk-copies that table into HistogramTbl and only afterwards runs
 * UpdateOptmlPeriods on the entries UpdateHistogram queued. UpdateOptmlPeriods repeatedly seeds a
 * period at the best unused hour and grows it over adjacent hours with grades from GetGradeBtwn,
 * marking used hours through the iState column. Each private method that queries opens its own
 * SqlDatabase; on an exception it logs it, closes the reader and connection, and does not rethrow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using WeR.Infrastructure.Aspects;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    public class HistogramCls : DailyPatternCls
    {
        #region Variables

        /// <summary>
        /// Length in days of the window, counted back from now, that feeds each histogram and caps
        /// the total-day count.
        /// </summary>
        private const int HIST_WIND_SPAN = 120; // 4 mounths
        /// <summary>
        /// Grade in percent at which UpdateOptmlPeriods stops growing a period; a seed hour graded
        /// 95 or more is stored alone as a one-hour period.
        /// </summary>
        private const int SNSTVT_TH = 95; // number limit grade for calculate period ranges
        /// <summary>
        /// AnalysisTypeId written into every histogram row and used when deleting a device type's
        /// previous rows.
        /// </summary>
        private const int DV_HIST_TYPE_ID = 1;
        /// <summary>
        /// Reliability ratios below RLBT_LW become 0, ratios up to RLBT_MID are kept, and anything
        /// above becomes 1; for example 0.15 gives 0, 0.4 gives 0.4 and 0.7 gives 1.
        /// </summary>
        private const double RLBT_LW = 0.2;
        private const double RLBT_MID = 0.5;
        private const double RLBT_HGH = 1;

        #endregion VariablesApp

        private readonly Logger logger;
        /// <summary>
        /// Leaves iUpdtIntrvl at 0 unless the property is set; the value only matters when
        /// UpdateAnalysisConstants.iSaveInterval is not 1.
        /// </summary>
        public HistogramCls()
        {
            logger = new WeR.Infrastructure.Logging.Logger(typeof(HistogramCls), WeRLogicalUnit.Analysis);
        }

        #region Public properties

        /// <summary>
        /// The default number of days to be passed since last update (only used for the first time)
        /// </summary>
        public int iUpdtIntrvl { get; set; }

        #endregion Public properties

        #region Constructors

        /// <summary>
        /// The default constructor to initialize the iUpdtIntrvl, to use only if needed
        /// </summary>
        public HistogramCls(int intrvl)
        {
            logger = new WeR.Infrastructure.Logging.Logger(typeof(UserPrsnceCls), WeRLogicalUnit.Analysis);
            // Integer division truncates, so 36 hours gives 1 day and 23 hours gives 0.
            iUpdtIntrvl = intrvl / 24; // intervals stored in hours, need to convert it to days
        }

        #endregion Constructors

        #region Private methods

        /// <summary>
        /// Round-trips an id through int.Parse so only plain integer text reaches the SQL strings
        /// built below. Text that is not an integer, or is outside the Int32 range, throws
        /// FormatException or OverflowException, which every caller catches and logs.
        /// </summary>
        private static string ToSqlInt(string sValue)
        {
            return int.Parse(sValue, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Counts DailyPatternTbl rows for the given id, device type and analysis type whose hour
        /// column iIntrvl{iIntrv} is 1 and whose date lies between dtFrom and dtTo, both ends
        /// inclusive because of BETWEEN. iIntrv is pasted into the column name, so it must be 0 to
        /// 23. Returns 0 when no row is read or when anything throws.
        /// </summary>
        private int GetCntBtwn(string sCpId, string sDvTypeId, int iIntrv, DateTime dtFrom, DateTime dtTo, string sAnlsTypeId)
        {
            SqlDataReader dr = null;
            SqlDatabase cls = null;
            int iret = 0;

            try
            {
                sCpId = ToSqlInt(sCpId);
                sDvTypeId = ToSqlInt(sDvTypeId);
                sAnlsTypeId = ToSqlInt(sAnlsTypeId);

                cls = new SqlDatabase();

                //get de count between given date
                dr = cls.SelectData("[DailyPatternTbl]", "COUNT([iIntrvl" + iIntrv.ToString() + "])", "[iCpId] =" + sCpId + " AND [iDevTypeId]=" + sDvTypeId
                                + " AND [AnalysisTypeId] = " + sAnlsTypeId
                            + " AND [iIntrvl" + iIntrv.ToString() + "]= 1 AND " +
                            " ( [dDailyPatternDt] BETWEEN '" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtFrom) + "' AND '" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtTo) + "')");

                //if no data was collected enter no data value
                if (dr != null)
                {
                    if (dr.Read())
                    {
                        iret = dr.GetInt32(0);
                    }

                    dr.Close();
                }

                if (cls != null)
                {
                    cls.DbClose();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, nameof(GetCntBtwn));
                if (dr != null)
                {
                    dr.Close();
                }

                if (cls != null)
                {
                    cls.DbClose();
                }
            }

            return iret;
        }

        /// <summary>
        /// Grades the block of hours iIntrlStrt..iIntrlEnd, wrapping past 23 when start is greater
        /// than end, from DailyPatternTbl rather than from HistogramTbl. iActvtCnt receives the
        /// distinct dates with activity in any of those hours and iAtHm the distinct presence
        /// dates, both capped. Consistence and reliability come back in percent, and the return
        /// value is their product in percent. On an exception it returns 0, and the ref values may
        /// be partly updated.
        /// </summary>
        private int GetGradeBtwn(string sCpId, string sDvTypeId, DateTime dtFrom, DateTime dtTo, int iTtlDays, int iIntrlStrt, int iIntrlEnd, string sAnlsTypeId,
                                 ref double iConsistence, ref double iReliability, ref int iActvtCnt, ref int iAtHm)
        {
            SqlDataReader dr = null;
            SqlDatabase cls = null;
            string sIntrlTmp = "";
            int iret = 0, iTmp2 = 0;

            try
            {
                sCpId = ToSqlInt(sCpId);
                sDvTypeId = ToSqlInt(sDvTypeId);
                sAnlsTypeId = ToSqlInt(sAnlsTypeId);

                cls = new SqlDatabase();

                // For a wrapped block such as 22..1, iTmp2 starts at 23 and the filter becomes
                // ([iIntrvl22]=1 OR [iIntrvl23]=1 OR [iIntrvl0]=1 OR [iIntrvl1]=1); when start
                // equals end it holds a single hour.
                iTmp2 = iIntrlStrt > iIntrlEnd ? 23 : iIntrlEnd;
                sIntrlTmp = " AND (";
                for (int i = iIntrlStrt; i <= iTmp2; i++)
                {
                    sIntrlTmp += "[iIntrvl" + i.ToString() + "]=1";
                    sIntrlTmp += i < iTmp2 ? " OR " : "";

                    // After hour 23 the loop restarts at 0 and runs to iIntrlEnd; because
                    // iIntrlEnd is below 23 in this case, this branch runs only once.
                    if (iIntrlStrt > iIntrlEnd && i == 23)// complex period interval from end part
                    {
                        sIntrlTmp += " OR ";
                        i = -1; // to 0 after inside enter for
                        iTmp2 = iIntrlEnd;
                    }
                }
                sIntrlTmp += ")";

                // Style 103 converts the value to date-only text, so DISTINCT counts calendar days
                // and not rows.
                dr = cls.SelectData("[DailyPatternTbl]", "COUNT(DISTINCT(convert(varchar,  [dDailyPatternDt], 103)))",
                                "[iCpId] =" + sCpId + " AND [iDevTypeId]=" + sDvTypeId + " AND [AnalysisTypeId] = " + sAnlsTypeId
                                + sIntrlTmp + " AND " +
                                " ( [dDailyPatternDt] BETWEEN '" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtFrom) + "' AND '"
                                        + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtTo) + "')");

                iActvtCnt = 0;
                if (dr != null)
                {
                    if (dr.Read())
                    {
                        iActvtCnt = dr.GetInt32(0);
                    }

                    dr.Close();
                }

                //get de count between given date
                dr = cls.SelectData("[DailyPatternTbl]", "COUNT(DISTINCT(convert(varchar,  [dDailyPatternDt], 103)))",
                                "[iCpId] =" + sCpId + " AND [iDevTypeId]= 2 AND [AnalysisTypeId] = 2"
                                + sIntrlTmp + " AND " +
                                " ( [dDailyPatternDt] BETWEEN '" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtFrom) + "' AND '"
                                                + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtTo) + "')");

                // The query above ignores sDvTypeId and sAnlsTypeId and always counts presence
                // days (device type 2, analysis type 2) in the same hours.
                iAtHm = 0;
                //if no data was collected enter no data value
                if (dr != null)
                {
                    if (dr.Read())
                    {
                        iAtHm = dr.GetInt32(0);
                    }

                    dr.Close();
                }

                // Activity days are capped at presence days and presence days at iTtlDays, which
                // keeps both ratios within 0..1.
                iActvtCnt = iActvtCnt > iAtHm ? iAtHm : iActvtCnt;
                iAtHm = iAtHm > iTtlDays ? iTtlDays : iAtHm;


                // Example: 30 activity days, 40 presence days and 100 total days give consistence
                // 0.75 and reliability 0.4 (kept), so the grade is 30. With 60 presence days,
                // reliability 0.6 becomes 1, and the grade equals consistence, 50.
                iConsistence = iAtHm > 0 ? iActvtCnt / (double)iAtHm : 0;
                iReliability = iTtlDays > 0 ? iAtHm / (double)iTtlDays : 0;

                iReliability = iReliability < RLBT_LW ? 0 :
                                    iReliability <= RLBT_MID ? iReliability : 1;
                // Computed before the two scalings below, so it uses the 0..1 ratios; the cast
                // truncates, so 29.99 becomes 29.
                iret = (int)(iConsistence * iReliability * 100);
                iConsistence = iConsistence * 100;
                iReliability = iReliability * 100;

                if (cls != null)
                {
                    cls.DbClose();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, nameof(GetGradeBtwn));
                if (dr != null)
                {
                    dr.Close();
                }

                if (cls != null)
                {
                    cls.DbClose();
                }
            }

            return iret;
        }

        /// <summary>
        /// Rebuilds the stored periods for one id and device type. It resets iState to 0 on all
        /// that device type's HistogramTbl rows and deletes its DvPriodTbl rows in state 0. It then
        /// forms periods until no unused hour with a non-zero grade is left. bbret becomes true
        /// when the loop ends normally; after an exception it keeps the last value it was given.
        /// </summary>
        private void UpdateOptmlPeriods(string sCpId, string sDvTypeId, DateTime dtFrom, DateTime dtTo, int iTtlDays, string sAnlsTypeId, ref bool bbret)
        {
            SqlDataReader dr = null;
            SqlDatabase cls = null;
            int iIntrlStrt = 0, iIntrlEnd = 0, iActvtGrd = 0, iActvtCnt = 0, iAtHm = 0, iNextNbrGrade = 0, iDurtn = 0, iPrevNbrGrade = 0;
            double iConsistence = 0, iReliability = 0;
            bool bStop = false;

            try
            {
                sCpId = ToSqlInt(sCpId);
                sDvTypeId = ToSqlInt(sDvTypeId);
                sAnlsTypeId = ToSqlInt(sAnlsTypeId);

                cls = new SqlDatabase();

                //delete all current data
                cls.UpdateTbl("[HistogramTbl]", "[iState]=0", "[iCpId]=" + sCpId + " AND [iDevTypeId]=" + sDvTypeId + " AND [AnalysisTypeId]=" + sAnlsTypeId);
                // Only periods in state 0 are replaced; DvPriodTbl rows with another iStateId
                // stay.
                cls.DeleteFromTbl("[DvPriodTbl]", "[iCpId]=" + sCpId + " AND [iDevTypeId]=" + sDvTypeId + " AND [iStateId]=0");

                while (!bStop)
                {
                    //search by higher grade 
                    dr = cls.SelectData("[HistogramTbl]", "TOP 1 [iActvtGrade],[iIntrvId],[iCountAtHome],[iCount],[iConsistence],[iReliability]",
                                                    "[iCpId]=" + sCpId + " AND [iDevTypeId]=" + sDvTypeId + " AND [AnalysisTypeId]=" + sAnlsTypeId + " AND [iState]=0", "[iActvtGrade] DESC");

                    // Reset so that, when no row is read, iActvtGrd stays 0 and the outer loop
                    // stops.
                    iDurtn = 0;
                    iActvtGrd = 0;

                    if (dr != null) //if data was collected
                    {
                        if (dr.Read())
                        {
                            iActvtGrd = dr.GetInt32(0);

                            // A new period starts as the single seed hour, so start and end hold
                            // the same interval id.
                            iIntrlStrt = dr.GetInt16(1);
                            iIntrlEnd = dr.GetInt16(1);

                            iAtHm = dr.GetInt32(2);
                            iActvtCnt = dr.GetInt32(3);
                            // These are the percent values stored by UpdateHistogram, the same
                            // scale GetGradeBtwn returns after an extension.
                            iConsistence = dr.GetInt32(4);
                            iReliability = dr.GetInt32(5);

                            iDurtn = 1;
                        }
                        dr.Close();
                    }

                    // An empty result and a best grade of 0 both stop the loop, so hours graded 0
                    // never seed a period.
                    bbret = bStop = iActvtGrd == 0;  // All on 0 state are processed

                    //update the current block for not be taken on account again
                    if (!bStop)
                    {
                        // Marking the seed as used removes it from both the seed query and the
                        // neighbour lookups, so each pass consumes at least one hour.
                        cls.UpdateTbl("[HistogramTbl]", "[iState]=1", "[iCpId]=" + sCpId + " AND [iDevTypeId]=" + sDvTypeId
                                                             + " AND [AnalysisTypeId]=" + sAnlsTypeId + " AND [iIntrvId] =" + iIntrlStrt.ToString());
                    }

                    //extend the period with its neighbour blocks while its grade is still under the threshold
                    bool bNoNbr = bStop;
                    // Growth continues while the merged grade stays below SNSTVT_TH and an
                    // adjacent unused hour has a non-zero grade.
                    while (!bNoNbr && iActvtGrd < SNSTVT_TH)
                    {
                        //get the neighborn start blocks
                        iPrevNbrGrade = cls.GetId("[HistogramTbl]", "[iActvtGrade]", "[iCpId]=" + sCpId + " AND [iDevTypeId]=" + sDvTypeId
                                                                   + " AND [AnalysisTypeId]=" + sAnlsTypeId + " AND [iState]=0 AND [iIntrvId] =" + (iIntrlStrt != 0 ? (iIntrlStrt - 1).ToString() : "23"));

                        // Neighbours wrap around the day: before 0 comes 23 and after 23 comes 0.
                        // Only rows in state 0 are looked up, so hours already in any period are
                        // skipped.
                        iNextNbrGrade = cls.GetId("[HistogramTbl]", "[iActvtGrade]", "[iCpId]=" + sCpId + " AND [iDevTypeId]=" + sDvTypeId
                                                                    + " AND [AnalysisTypeId]=" + sAnlsTypeId + " AND [iState]=0 AND [iIntrvId] =" + (iIntrlEnd != 23 ? (iIntrlEnd + 1).ToString() : "0"));
                        // Zero from both lookups ends the growth, so a neighbour graded 0 never
                        // joins a period.
                        bNoNbr = iPrevNbrGrade == 0 && iNextNbrGrade == 0;

                        if (!bNoNbr)
                        {
                            // Exactly one end moves per step. Start moves back when the previous
                            // neighbour has the higher grade; otherwise end moves forward, so a
                            // tie extends the end. Example: with period 8–8, grade 7 at hour 7 and
                            // grade 5 at hour 9, the period becomes 7–8.
                            iIntrlStrt = iPrevNbrGrade > iNextNbrGrade ? iIntrlStrt != 0 ? (iIntrlStrt - 1) : 23 : iIntrlStrt;
                            iIntrlEnd = iNextNbrGrade >= iPrevNbrGrade ? iIntrlEnd != 23 ? (iIntrlEnd + 1) : 0 : iIntrlEnd;

                            // iDurtn counts the hours in the period; for example, seed 23 extended
                            // to 0 and then 1 gives 23–1 with duration 3.
                            iDurtn++;

                            //Update state of the blocks that will be used to create the new grade
                            cls.UpdateTbl("[HistogramTbl]", "[iState]=1", "[iCpId]=" + sCpId + " AND [iDevTypeId]=" + sDvTypeId
                                                                 + " AND [AnalysisTypeId]=" + sAnlsTypeId
                                                                 + " AND [iIntrvId] =" + (iNextNbrGrade >= iPrevNbrGrade ? iIntrlEnd : iIntrlStrt));
                            // The grade is recomputed over the whole block and replaces the seed's
                            // values, so it can be lower than the hours that were joined. The ref
                            // outputs become the period's statistics for the DvPriodTbl insert
                            // below.
                            iActvtGrd = GetGradeBtwn(sCpId, sDvTypeId, dtFrom, dtTo, iTtlDays, iIntrlStrt, iIntrlEnd, sAnlsTypeId,
                                                                ref iConsistence, ref iReliability, ref iActvtCnt, ref iAtHm);
                        }
                    }

                    //insert in the final table
                    if (!bStop)
                    {
                        // Reuses a PeriodTbl row with the same start, end and duration, and
                        // inserts one only if none exists. In the DvPriodTbl insert, consistence
                        // and reliability use the "000" format, which rounds and pads, so 45.6 is
                        // written as 046.
                        int iPiriodTmp = cls.GetId("[PeriodTbl]", "[iPeriodId]", "[iIntrvlStart]=" + iIntrlStrt + " AND [iIntrvlEnd]=" + iIntrlEnd + " AND [iDurtn]=" + iDurtn);

                        //If the period is new insert it in the Period Table
                        if (iPiriodTmp == 0)
                        {
                            // The value returned by Insert is used as the period id stored in
                            // DvPriodTbl.
                            iPiriodTmp = cls.Insert("[PeriodTbl]", "[iIntrvlStart],[iIntrvlEnd],[iDurtn]", iIntrlStrt + "," + iIntrlEnd + "," + iDurtn);
                        }

                        //Insert the period witd it's statistics in the DvPeriodsTbl
                        cls.Insert("[DvPriodTbl]", "[iCpId] ,[iDevTypeId],[iDevRoomId],[iPeriodId],[iTotalDys],[iCountAtHome],[iCount],[iConsistence],[iReliability],[iActvtGrade],[iStateId]", 
                                                                    sCpId + "," + sDvTypeId + "," + sDvTypeId + "," + iPiriodTmp + "," + iTtlDays + "," + iAtHm + "," + iActvtCnt + "," + iConsistence.ToString("000")
                                                                        + "," + iReliability.ToString("000") + "," + iActvtGrd + ",0");
                    }
                }

                if (cls != null)
                {
                    cls.DbClose();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, nameof(UpdateOptmlPeriods));
                if (dr != null)
                {
                    dr.Close();
                }

                if (cls != null)
                {
                    cls.DbClose();
                }
            }
        }

        /// <summary>
        /// Builds the 24 hourly histogram rows for one id and device type into table and queues an
        /// UpdateOptmlPeriods_Info entry for later period building. The rows reach HistogramTbl
        /// only when Update bulk-copies table. Device type "0" returns before any parsing or query.
        /// On an exception nothing is queued, but rows already added to table stay in it.
        /// </summary>
        private void UpdateHistogram(string sCpId, string sDvTypeId, int iFromId, int iToId,
                                        ref List<UpdateOptmlPeriods_Info> histogramUpdateList, ref System.Data.DataTable table)
        {
            SqlDataReader dr = null;
            SqlDatabase cls = null;
            try
            {
                if (sDvTypeId.Equals("0"))
                {
                    return;
                }

                sCpId = ToSqlInt(sCpId);
                sDvTypeId = ToSqlInt(sDvTypeId);

                cls = new SqlDatabase();
                bool bIsCntr = false;

                // Local current time; the window runs from HIST_WIND_SPAN days before now up to
                // now.
                DateTime dtTo = DateTime.Now;
                DateTime dtWndStart = dtTo.AddDays(-1 * HIST_WIND_SPAN);
                DateTime dtFirstAct = DateTime.Now;

                //get the first time there was presence detection
                dr = cls.SelectData("[DailyPatternTbl]", "TOP 1 [dDailyPatternDt]", "[iCpId] =" + sCpId + " AND [AnalysisTypeId]=2 AND [dDailyPatternDt]>='" + string.Format("{0:yyyy-MM-dd}", dtWndStart) + " 00:00:00'", "1 ASC");
                // Ordering by 1 sorts on the first selected column, so TOP 1 returns the earliest
                // presence record (analysis type 2, any device type) from midnight of the window's
                // first day onward. If there is none, no rows are built.
                if (dr != null)
                {
                    if (dr.Read() && !dr.IsDBNull(0))
                    {
                        dtFirstAct = dr.GetDateTime(0);
                        bIsCntr = true;
                    }

                    dr.Close();
                }

                //delete all current data
                cls.DeleteFromTbl("[HistogramTbl]", "[iCpId] =" + sCpId + " AND [iDevTypeId]=" + sDvTypeId + " AND [AnalysisTypeId] = " + DV_HIST_TYPE_ID);

                // Old histogram rows were deleted above even without presence, so such a device
                // ends with no rows and an entry with iTtlDays 0. iTtlDays lives outside the hour
                // loop, so each hour starts from the value the previous hour left.
                int iTtlDays = 0;
                if (bIsCntr)
                {
                    for (int i = 0; i < 24; i++)
                    {             //insert by interval now  
                        int iCntTmp = 0, iCntTmpTmp = 0, iCntTmpPrsns = 0, iCntTmpTmpPrsns = 0, iCnt = 0, iCntPrsns = 0;
#pragma warning disable CS0162 // Unreachable code detected
                        // When iSaveInterval is 1, every hour is counted over the whole window;
                        // otherwise the recent and oldest slices of the window are counted
                        // separately.
                        if (UpdateAnalysisConstants.iSaveInterval == 1)
                        {
                            iCntTmp = GetCntBtwn(sCpId, sDvTypeId, i, dtWndStart, dtTo, "1");   //enter the new data in the window time
                            iCntTmpPrsns = GetCntBtwn(sCpId, "2", i, dtWndStart, dtTo, "2");   //enter the new data in the window time
                            // Whole days since the first presence record, truncated and capped at
                            // HIST_WIND_SPAN; for example, 30.6 days gives 30.
                            TimeSpan tmpTtlDys = dtTo.Subtract(dtFirstAct);
                            iTtlDays = (int)tmpTtlDys.TotalDays;
                            iTtlDays = iTtlDays < HIST_WIND_SPAN ? iTtlDays : HIST_WIND_SPAN; // if the period of time has been passedd already count expected days
                        }
                        else
                        {
                            // Counts the last iUpdtIntrvl days here, then the first iUpdtIntrvl
                            // days of the window below, and the later lines subtract the second
                            // pair from the first.
                            DateTime dtFromTap = dtTo.AddDays(-1 * iUpdtIntrvl);
                            DateTime dtToTmpTmp = dtTo;

                            iCntTmp = GetCntBtwn(sCpId, sDvTypeId, i, dtFromTap, dtToTmpTmp, "1");   //enter the new data in the window time
                            iCntTmpPrsns = GetCntBtwn(sCpId, "2", i, dtFromTap, dtToTmpTmp, "2");   //enter the new data in the window time

                            dtFromTap = dtWndStart;
                            dtToTmpTmp = dtWndStart.AddDays(iUpdtIntrvl);
                            iCntTmpTmp = GetCntBtwn(sCpId, sDvTypeId, i, dtFromTap, dtToTmpTmp, "1");   //enter the new data in the window time
                            iCntTmpTmpPrsns = GetCntBtwn(sCpId, "2", i, dtFromTap, dtToTmpTmp, "2");   //enter the new data in the window time

                            // In this branch iTtlDays grows by iUpdtIntrvl on each hour while
                            // below HIST_WIND_SPAN and is set to HIST_WIND_SPAN once it is at or
                            // above it.
                            iTtlDays = iTtlDays >= HIST_WIND_SPAN ? HIST_WIND_SPAN  // if tma window is already done don't re-include it.
                                                        : iTtlDays + iUpdtIntrvl;// for the first time da count from 0 the past days
                        }
#pragma warning restore CS0162 // Unreachable code detected
                        // In the whole-window branch the subtracted counts stay 0, so iCnt and
                        // iCntPrsns are the plain window counts.
                        iCnt = (iCntTmp - iCntTmpTmp);   //Get the total count of the actual window
                        iCntPrsns = (iCntTmpPrsns - iCntTmpTmpPrsns);   //Get the total count of the actual window

                        //the number of activity can't be greater than the number of presence detections
                        //when dev not sensor type then presence table has that limit
                        iCnt = (iCnt > iCntPrsns) ? iCntPrsns : iCnt;

                        // Raising total days to at least the presence count keeps the reliability
                        // ratio at most 1.
                        iTtlDays = (iCntPrsns > iTtlDays) ? iCntPrsns : iTtlDays;

                        // calculate the consistency: Nº days the activity happens / Nº days with some movement
                        double dbConsistency = iCntPrsns > 0 ? iCnt / (double)iCntPrsns : 0;

                        // calculate the reliability: Number of days with some movement in that period / Total number of days
                        double dbReliability = iTtlDays > 0 ? iCntPrsns / (double)iTtlDays : 0;
                        // Example with 120 total days: 60 presence days give 0.5 (kept), 90 give
                        // 0.75 and become 1, and 20 give about 0.17 and become 0. With 30 activity
                        // days out of 60 presence days, consistency is 0.5, and the grade 0.25 is
                        // stored as 25.
                        dbReliability = dbReliability < RLBT_LW ? 0 :
                                            dbReliability <= RLBT_MID ? dbReliability : RLBT_HGH;

                        // calculate the grade of the given interval and insert it if gives some information
                        double dbGrade = dbConsistency * dbReliability;

                        //Insert the data in the table
                        table.Rows.Add(dtWndStart, dtTo, int.Parse(sCpId), int.Parse(sDvTypeId), int.Parse(sDvTypeId), DV_HIST_TYPE_ID, i, iTtlDays, iCntPrsns,
                                                                iCnt, (dbConsistency * 100), (dbReliability * 100), dbGrade * 100);

                        // Debug
                        UpdateAnalysisConstants.logger.Debug($"Insert into HistogramTbl table: [dtFrom] = {dtWndStart:yyyy-MM-dd HH:mm:ss}, [dtTo] = {dtTo:yyyy-MM-dd HH:mm:ss} ,[iCpId] = {sCpId} ," +
                                                                              $"[iDevTypeId] = {sDvTypeId.ToString()}, [iDevRoomId] ={sDvTypeId}, [AnalysisTypeId] = {DV_HIST_TYPE_ID.ToString()}, [iIntrvId] = {i.ToString()}," +
                                                                              $"[iTotalDys] = {iTtlDays.ToString()} , [iCountAtHome] = {iCntPrsns.ToString()} ," +
                                                                              $"[iCount] = {iCnt.ToString()} , [iConsistence] = {(dbConsistency * 100):000} , [iReliability] = {(dbReliability * 100):000} ," +
                                                                              $"[iActvtGrade] = {(dbGrade * 100):000}");
                    }
                }

                // The queued entry carries the window bounds and the iTtlDays value left after
                // hour 23.
                if (cls != null)
                {
                    cls.DbClose();
                }

                //Update periods in the list to update the period table
                UpdateOptmlPeriods_Info crntOptmlPrds = new UpdateOptmlPeriods_Info
                {
                    sCpId = sCpId,
                    sDvTypeId = sDvTypeId,
                    sHistType = DV_HIST_TYPE_ID.ToString(),
                    iTtlDays = iTtlDays,
                    dtFrom = dtWndStart,
                    dtTo = dtTo
                };

                histogramUpdateList.Add(crntOptmlPrds);
            }
            catch (Exception ex)
            {
                logger.Error(ex, nameof(UpdateHistogram));
                if (dr != null)
                {
                    dr.Close();
                }

                if (cls != null)
                {
                    cls.DbClose();
                }
            }
        }

        #endregion Private methods

        /// <summary>
        /// For each id, builds the histogram rows for all its device types in one DataTable,
        /// bulk-copies them into HistogramTbl, then runs UpdateOptmlPeriods for every queued device
        /// type. The bulk copy must come first because UpdateOptmlPeriods reads those HistogramTbl
        /// rows. sCpInRange must hold at least one id, since the log lines read its first and last
        /// elements. Bulk-copy exceptions are not caught here.
        /// </summary>
        public override void Update(ref string[] sCpInRange, int iFromId, int iToId)
        {
            logger.Info($"Update HistogramTbl sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.Start, null, "Update");
            // Progress is logged about every tenth of the ids: with 50 ids iLoop is 5 and messages
            // report 0%, 10% and so on up to 90%. With fewer than 10 ids iLoop is 0 and none are
            // logged.
            int iLoop = sCpInRange.Count() / 10;
            int iCpIdx = 0;

            List<bool> lstResult = new List<bool>();
            foreach (string sCpId in sCpInRange)
            {
                List<UpdateOptmlPeriods_Info> OptmlPeriodsUpdate = new List<UpdateOptmlPeriods_Info>();
                System.Data.DataTable tb = null;
                bool bbret;
                tb = new System.Data.DataTable("HistogramTbl");
                // Column order must match the value order of table.Rows.Add in UpdateHistogram,
                // and the names must match HistogramTbl, because the bulk copy maps columns by
                // name.
                tb.Columns.Add("dtFrom", System.Type.GetType("System.DateTime"));
                tb.Columns.Add("dtTo", System.Type.GetType("System.DateTime"));
                tb.Columns.Add("iCpId", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iDevTypeId", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iDevRoomId", System.Type.GetType("System.Int32"));
                tb.Columns.Add("AnalysisTypeId", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iIntrvId", System.Type.GetType("System.Int16"));
                tb.Columns.Add("iTotalDys", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iCountAtHome", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iCount", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iConsistence", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iReliability", System.Type.GetType("System.Int32"));
                tb.Columns.Add("iActvtGrade", System.Type.GetType("System.Int32"));

                if (iLoop > 0 && iCpIdx % iLoop == 0)
                {
                    logger.InfoS("Update() HistogramTbl " + (((iCpIdx * 10) / iLoop)) + "% percents done", "Update");
                }

                // Each device type adds its hourly rows to tb and one entry to OptmlPeriodsUpdate.
                foreach (string sDevId in GetCpDvTypeInRange(sCpId, iFromId, iToId))
                {
                    //Update the histogram table insert it on the table with no committing
                    UpdateHistogram(sCpId, sDevId, iFromId, iToId, ref OptmlPeriodsUpdate, ref tb);
                }

                //Insert the new data on the table
                using (SqlBulkCopy s = new SqlBulkCopy(SqlDatabase.CONECTION_STRING))
                {
                    s.DestinationTableName = tb.TableName;
                    foreach (var column in tb.Columns)
                    {
                        // Each source column is mapped to the destination column of the same name.
                        s.ColumnMappings.Add(column.ToString(), column.ToString());
                    }

                    // Runs even when tb holds no rows, for example when every device type was
                    // skipped.
                    s.WriteToServer(tb);
                }

                //update periods from the list
                logger.Debug("", "Update() updating UpdateOptmlPeriods()... count=" + OptmlPeriodsUpdate.Count);
                foreach (UpdateOptmlPeriods_Info optmlPeriods in OptmlPeriodsUpdate)
                {
                    bbret = false;
                    // The analysis type is passed as "1", the same value as DV_HIST_TYPE_ID.
                    UpdateOptmlPeriods(optmlPeriods.sCpId, optmlPeriods.sDvTypeId,
                                       optmlPeriods.dtFrom, optmlPeriods.dtTo, optmlPeriods.iTtlDays, "1", ref bbret);
                    lstResult.Add(bbret);
                }

                iCpIdx++;
            }

            logger.InfoS("Update() updating UpdateOptmlPeriods() complete.", "Update");
            logger.Info($"Update HistogramTbl sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.End, null, "Update");
        }

        /// <summary>
        /// Information used to update the periods that will be used to calculate the activity distribution
        /// </summary>
        private class UpdateOptmlPeriods_Info
        {
            /// <summary>
            /// sCpId has already passed through ToSqlInt in UpdateHistogram; dtFrom and dtTo are
            /// the histogram window, and iTtlDays is the total-day count left after the last hour.
            /// </summary>
            public string sCpId;
            public string sDvTypeId;
            public DateTime dtFrom;
            public DateTime dtTo;
            public int iTtlDays;
            public string sHistType;
        }
    }
}
