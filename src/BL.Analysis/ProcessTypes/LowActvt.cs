/*
 * Computes a low-activity threshold for each id, device type and scenario from a 120-day activity
 * history, and stores it as a new row in ActvtSceDataTbl. Update drives the work: for each id it
 * reads the scenarios linked to it with GetCpSceInRange, and moves existing state-0 rows of alert
 * type 1 to state 1 with ChangeCnfigState. Then, for every device type that GetCpDvSceInRange
 * returns for a scenario, it calls UpdateActvtCnfig. Every database method opens its own
 * SqlDatabase and closes it on both the success and failure paths. Errors are logged and
 * swallowed, so a failing lookup yields an empty or partial list and a failing computation inserts
 * nothing.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using LORRITOR.Zeus.Core.Model.Interfaces;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// The only instance state is the logger, so one analyzer can serve several Update calls one
    /// after another.
    /// </summary>
    public class LowActivityAnalyzer
    {
        /// <summary>
        /// Length in days of the history window. UpdateActvtCnfig also divides the active-day count
        /// by it in the day-count margin.
        /// </summary>
        public const int HIST_WIND_SPAN = 120;
        /// <summary>
        /// A day whose summed hourly interval values are at most interval count times this ratio is
        /// left out of the history. For example, four hourly columns give a limit of 3.2.
        /// </summary>
        private const double NOT_AT_HM_RTIO = 0.8;
        /// <summary>
        /// Share of days, lowest activity counts first, that feeds the average and standard
        /// deviation in the cutoff query.
        /// </summary>
        private const int STDV_PRCNT = 25;
        /// <summary>
        /// Number of standard deviations subtracted from the low-day average to get the outlier
        /// cutoff.
        /// </summary>
        private const double STDV_RTIO = 2.5;
        /// <summary>
        /// These three ids select the constant, standard-score and day-count margin parameters that
        /// XmlGetParm reads.
        /// </summary>
        private const int XML_CNST_MRGN_ID = 14;
        private const int XML_STD_SCR_MRGN_ID = 15;
        private const int XML_DY_CNT_MRGN_ID = 16;
        private readonly Logger logger;
        public LowActivityAnalyzer()
        {
            this.logger = new Logger(typeof(LowActivityAnalyzer), WeRLogicalUnit.Biology);
        }

        /// <summary>
        /// Returns the distinct scenarios joined to the id through DvPriodTbl. When
        /// bUseAllDayScenario is set, at least one row carries a positive config set id, and no row
        /// has config index 5, it also appends the scenario with the highest id from that set.
        /// Update calls this without the flag.
        /// </summary>
        public List<CpSceneInfo> GetCpSceInRange(string sCpId, bool bUseAllDayScenario = false)
        {
            System.Data.SqlClient.SqlDataReader Reader = null;
            SqlDatabase DBObject = null;
            List<CpSceneInfo> lstCpSceInf = new List<CpSceneInfo>();
            try
            {
                DBObject = new SqlDatabase();
                // int.Parse normalises the id, so " 07" becomes "7". A non-numeric id throws here,
                // and the catch returns an empty list.
                sCpId = int.Parse(sCpId).ToString();

                Reader = DBObject.SelectData("ActvtScenarioTbl INNER JOIN DvPriodTbl ON ActvtScenarioTbl.iActvtScenarioId = DvPriodTbl.iActvtScenarioId INNER JOIN PeriodTbl ON DvPriodTbl.iPeriodId = PeriodTbl.iPeriodId"
                                            , "DISTINCT ActvtScenarioTbl.iActvtScenarioId, CONVERT(varchar, ActvtScenarioTbl.StartTime, 108),CONVERT(varchar, ActvtScenarioTbl.EndTime, 108),ActvtScenarioTbl.iScenCnfigId,ActvtScenarioTbl.iScenCnfigSetId", "DvPriodTbl.iCpId =" + sCpId, "");

                int iConfigId = 0;
                bool bReadAll = false;
                if (Reader != null)
                {

                    while (Reader.Read())
                    {
                        CpSceneInfo sNewRec = new CpSceneInfo();
                        sNewRec.iSceId = Reader.GetInt32(0);
                        sNewRec.sSceStart = Reader.GetString(1);
                        sNewRec.sSceEnd = Reader.GetString(2);
                        sNewRec.iSceIndx = Reader.GetInt32(3);
                        // This is overwritten on every row, so the extra lookup below uses the
                        // config set id of the last row read.
                        iConfigId = Reader.GetInt32(4);
                        // Records whether any returned scenario already has config index 5, which
                        // suppresses the extra lookup.
                        bReadAll = bReadAll || sNewRec.iSceIndx == 5;
                        lstCpSceInf.Add(sNewRec);
                    }
                    Reader.Close();
                }

                if (bUseAllDayScenario && iConfigId>0 && !bReadAll)
                {
                    Reader = DBObject.SelectData("[ActvtScenarioTbl]"
                                            , "TOP 1 [iActvtScenarioId], CONVERT(varchar, [StartTime], 108),CONVERT(varchar, [EndTime], 108),[iScenCnfigId]"
                                           , "[iScenCnfigSetId] =" + iConfigId.ToString(), "[iActvtScenarioId] DESC");
                    if (Reader != null)
                    {
                        if (Reader.Read())
                        {
                            CpSceneInfo sNewRec = new CpSceneInfo();
                            sNewRec.iSceId = Reader.GetInt32(0);
                            sNewRec.sSceStart = Reader.GetString(1);
                            sNewRec.sSceEnd = Reader.GetString(2);
                            sNewRec.iSceIndx = Reader.GetInt32(3);
                            lstCpSceInf.Add(sNewRec);
                        }
                        Reader.Close();
                    }
                }
                // The connection is closed here on success. The catch block closes it instead when
                // any earlier step throws.
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
            catch (Exception e)
            {
                this.logger.Error(e);
                if (Reader != null)
                {
                    Reader.Close();
                }
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
            return lstCpSceInf;
        }
        /// <summary>
        /// Returns the distinct device type ids, as strings, that DvPriodTbl links to this id and
        /// scenario. If an error occurs, the rows collected before it are still returned.
        /// </summary>
        public List<string> GetCpDvSceInRange(string sCpId, string sSceId)
        {
            System.Data.SqlClient.SqlDataReader Reader = null;
            SqlDatabase DBObject = null;
            List<string> lstCpDvId = new List<string>();
            try
            {
                DBObject = new SqlDatabase();
                sCpId = int.Parse(sCpId).ToString();
                sSceId = int.Parse(sSceId).ToString();

                Reader = DBObject.SelectData("ActvtScenarioTbl INNER JOIN DvPriodTbl ON ActvtScenarioTbl.iActvtScenarioId = DvPriodTbl.iActvtScenarioId INNER JOIN PeriodTbl ON DvPriodTbl.iPeriodId = PeriodTbl.iPeriodId"
                                            , "DISTINCT(DvPriodTbl.iDevTypeId)", "DvPriodTbl.iCpId =" + sCpId + " AND ActvtScenarioTbl.iActvtScenarioId =" + sSceId, "");

                if (Reader != null)
                {

                    while (Reader.Read())
                    {
                        lstCpDvId.Add(Reader.GetInt32(0).ToString());
                    }
                    Reader.Close();
                }
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
            catch (Exception e)
            {
                this.logger.Error(e);
                if (Reader != null)
                {
                    Reader.Close();
                }
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
            return lstCpDvId;
        }
        /// <summary>
        /// Sets iState from 0 to 1 on this id's rows of the given alert type. Update runs it before
        /// UpdateActvtCnfig inserts fresh rows with state 0 and alert type 1, so earlier rows are
        /// moved out of state 0 before new ones are added.
        /// </summary>
        public void ChangeCnfigState(string sCpId, string sAlertType)
        {
            SqlDatabase DBObject = null;
            try
            {
                DBObject = new SqlDatabase();
                sCpId = int.Parse(sCpId).ToString();
                sAlertType = int.Parse(sAlertType).ToString();
                DBObject.UpdateTbl("[ActvtSceDataTbl]", "[iState] = 1", "[iCpId]=" + sCpId + " AND [iAlertType]=" + sAlertType + " AND [iState] = 0");
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
            catch (Exception e)
            {
                this.logger.Error(e);
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
        }
        /// <summary>
        /// Reads one parameter by id from the fixed XML configuration held by Phase1Cls. Callers
        /// treat an empty result as a zero margin.
        /// </summary>
        private String XmlGetParm(int iPramId)
        {
            String sRslt;

            Phase1Cls Phase1CnfigObj = new Phase1Cls();

            sRslt = (new XmlData(Phase1CnfigObj.Phase1FixedCnfig)).XmlRead("/fixed_cnfig/cd[id", Phase1CnfigObj.iXmlCnfigId, iPramId);

            return sRslt;


        }
        /// <summary>
        /// Builds SQL filters for the scenario's hours and the history window, and drops days
        /// marked in DailyPatternTbl. It then trims low outlier days one at a time and derives a
        /// margin from sensitivity and three XML weights. Finally it inserts the resulting
        /// threshold with the statistics behind it.
        /// </summary>
        private void UpdateActvtCnfig(string sCpId, string sDvTypeId, string sSceId, string sSceStart, string sSceEnd)
        {
            System.Data.SqlClient.SqlDataReader Reader = null;
            SqlDatabase DBObject = null;
            try
            {
                DBObject = new SqlDatabase();
                sCpId = int.Parse(sCpId).ToString();
                // Only the hour digits are compared. With start 22:00:00 and end 06:00:00, 22 > 6,
                // so the window crosses midnight. Equal hours count as not crossing.
                bool isCross = int.Parse(sSceStart.Substring(0, 2)) > int.Parse(sSceEnd.Substring(0, 2));

                // A window that crosses midnight becomes two time-of-day ranges joined by OR: from
                // the start time to the end of the day, and from midnight to the end time.
                String sTimeRng = " ( " + (isCross ? "( convert(varchar, [DateTime], 108) >= '" + sSceStart + "' AND  convert(varchar, [DateTime], 108) <  '23:59:59' ) OR ( convert(varchar, [DateTime], 108) >= '00:00:00' AND  convert(varchar, [DateTime], 108) <  '" + sSceEnd + "' )"
                                                : "convert(varchar, [DateTime], 108) >= '" + sSceStart + "' AND convert(varchar, [DateTime], 108) <  '" + sSceEnd + "'") + " )";
                int iDvCnt = 0;
                int iDayCnt;
                String sDayCond, sNotClearDays = "", sPrevNotClearDays;
                DateTime rDate = DateTime.Now;
                rDate = rDate.AddDays(-HIST_WIND_SPAN);
                DateTime rToday = DateTime.Now;
                // Covers the days after rDate's date up to today's midnight. Today itself falls
                // outside the window.
                sDayCond = "( [DateTime]>'" + String.Format("{0:yyyy-MM-dd}", rDate) + "  00:00:00.000' AND [DateTime]<'" + String.Format("{0:yyyy-MM-dd}", rToday) + " 00:00:00.000')";
                bool bDataAvail = false, bStop = false;

                double iDataStd = 0, iAvrg = 0;
                int iMidle = 0;
                // Builds a sum of hourly iIntrvlN columns from the start hour up to, but not
                // including, the end hour, and counts them in iIntrvlCnt. From 22 to 06 the hours
                // are 22, 23 and 0 to 5, giving 8 columns. From 08 to 12 the hours are 8 to 11,
                // giving 4.
                String sIntervls = "cast([iIntrvl" + int.Parse(sSceStart.Substring(0, 2)).ToString() + "] as int)";
                int iIntrvlCnt=1;
                if (isCross)
                {
                    for (int i = int.Parse(sSceStart.Substring(0, 2)) + 1; i <= 23; i++)
                    {
                        sIntervls = sIntervls + "+cast([iIntrvl" + (i).ToString() + "]as int)";
                        iIntrvlCnt++;
                    }
                    for (int i = 0; i < int.Parse(sSceEnd.Substring(0, 2)); i++)
                    {
                        sIntervls = sIntervls + "+cast([iIntrvl" + (i).ToString() + "]as int)";
                        iIntrvlCnt++;
                    }
                }
                else
                {
                    for (int i = int.Parse(sSceStart.Substring(0, 2)) + 1; i < int.Parse(sSceEnd.Substring(0, 2)); i++)
                    {
                        sIntervls = sIntervls + "+cast([iIntrvl" + (i).ToString() + "]as int)";
                        iIntrvlCnt++;
                    }
                }

                // Selects the days in the window, of analysis type 2, whose summed intervals do
                // not exceed iIntrvlCnt × NOT_AT_HM_RTIO. With 8 columns the limit is 6.4.
                Reader = DBObject.SelectData("[DailyPatternTbl]"
                                           , "convert(varchar, [dDailyPatternDt], 103)," + sIntervls, "[iCpId]=" + sCpId + " AND [AnalysisTypeId]=2 AND (" + sIntervls + " <= " + ((double)(iIntrvlCnt * NOT_AT_HM_RTIO)).ToString() + ") AND ( [dDailyPatternDt]>'" + String.Format("{0:yyyy-MM-dd}", rDate) + "  00:00:00.000' AND [dDailyPatternDt]<'" + String.Format("{0:yyyy-MM-dd}", rToday) + " 00:00:00.000')", "");
                
                if (Reader != null)
                {

                    while (Reader.Read())
                    {
                        // Each selected date, in style 103 format, becomes an exclusion clause.
                        // The ActvtTbl queries convert their dates with the same style, so the
                        // strings match.
                        sNotClearDays += " AND (convert(varchar, [DateTime], 103)!='" + Reader.GetString(0) + "')";
                    }
                    Reader.Close();
                }
                // Counts the distinct active days left for this device after the exclusions. The
                // day-count margin uses this number.
                iDayCnt = DBObject.GetId("[ActvtTbl]", "COUNT(DISTINCT(convert(varchar, [DateTime], 103)))", sTimeRng + " AND " + sDayCond + " AND [CpId]=" + sCpId + " AND [ActvtDevId]=" + sDvTypeId + sNotClearDays);
                sPrevNotClearDays = sNotClearDays;
                // Each pass takes the day with the fewest type-1 signals and adds it to the
                // exclusions. It then checks that day's count against the cutoff from the lowest
                // quarter of days, that day included. For example, a count of 2 against a cutoff
                // of 10 − 2.5 × 2 = 5 loops again without that day. A count of 8 against a cutoff
                // of 6 stops, leaving iDvCnt at 8.
                while (!bStop)
                {

                    Reader = DBObject.SelectData("( SELECT convert(varchar, [DateTime], 103) AS dDt,[ActvtDevId] FROM [ActvtTbl] WHERE "
                                           + sTimeRng + " AND " + sDayCond + " AND [CpId]=" + sCpId + " AND [ActvtDevId] ="
                                           + sDvTypeId + " AND ActvtTbl.ActvtSigId=1 " + sNotClearDays + ") AS derivedtbl_1 GROUP BY dDt"
                                           , "TOP 1 dDt,COUNT([ActvtDevId]) AS iCnt", "", "iCnt ASC");
                    bStop = true;
                    if (Reader != null)
                    {

                        if (Reader.Read())
                        {
                            // The set from before this day is kept so that the statistics query
                            // below still includes the candidate day.
                            sPrevNotClearDays = sNotClearDays;
                            sNotClearDays += " AND (convert(varchar, [DateTime], 103)!='" + Reader.GetString(0) + "')";
                            Reader.GetString(0);
                            iDvCnt = Reader.GetInt32(1);
                            bDataAvail = true;
                            bStop = false;
                        }
                        Reader.Close();
                    }
                    if (!bStop)
                    {
                        Reader = DBObject.SelectData("( SELECT TOP " + STDV_PRCNT.ToString() + " PERCENT dDt,COUNT([ActvtDevId]) AS iCnt FROM ( SELECT convert(varchar, [DateTime], 103) AS dDt,[ActvtDevId] FROM [ActvtTbl] WHERE "
                                           + sTimeRng + " AND " + sDayCond + " AND [CpId]=" + sCpId + " AND [ActvtDevId] ="
                                           + sDvTypeId + " AND ActvtTbl.ActvtSigId=1 " + sPrevNotClearDays + ") AS derivedtbl_1 GROUP BY dDt ORDER BY iCnt ASC ) AS derivedtbl_2"
                                           , "AVG( iCnt ) - ( " + STDV_RTIO.ToString() + " * STDEV(iCnt) ) AS fAvg2Stdv , AVG( iCnt ) , STDEV(iCnt) ", "", "");
                        bStop = true;
                        if (Reader != null)
                        {
                            // SQL STDEV yields NULL for a single value, which makes the cutoff
                            // NULL. In that case, or when no row comes back, the loop stops.
                            if (Reader.Read() && !Reader.IsDBNull(0))
                            {
                                // The cutoff is truncated to an int before it is compared with the
                                // day count.
                                iMidle = (int)Reader.GetDouble(0);
                                iAvrg = Reader.GetInt32(1);
                                iDataStd = Reader.GetDouble(2);
                                if (iDvCnt < iMidle)
                                {
                                    bStop = false;
                                }
                            }
                            Reader.Close();
                        }
                    }
                }
                // When no day had any signals, nothing is inserted. The rows that ChangeCnfigState
                // already moved to state 1 then have no state-0 replacement.
                if (bDataAvail)
                {
                    iMidle = iDvCnt;
                    double iClcltd;
                    // The stored sensitivity is scaled by 10/100, so a stored 5 becomes 0.5.
                    double fSensitivity = DBObject.GetId("[CpUsrTbl]", "[iSnstvt]", "[iCpId]=" + sCpId) * 10 / 100.0;

                    this.logger.Info("", "******************************************************");
                    this.logger.Info("", "Low activity ( Cp :" + sCpId + " ; device id : " + sDvTypeId + " ; Start hour : " + sSceStart + " ; End hour : " + sSceEnd + ")");
                    this.logger.Info("", "Sensitivity is:" + fSensitivity.ToString());
                    this.logger.Info("", "Value before margine is :" + iMidle);
                    //// ------------ count margin by additive method               
                    String sPrmtr = XmlGetParm(XML_CNST_MRGN_ID); /// get relevant parameter
                    // Each weight is parameter × sensitivity / 100. A parameter of 20 with
                    // sensitivity 0.5 gives 0.1.
                    double fFixMargin = sPrmtr == "" ? 0 : (Double.Parse(sPrmtr) * fSensitivity) / 100;
                    sPrmtr = XmlGetParm(XML_STD_SCR_MRGN_ID); /// get relevant parameter
                    double fStdScrMargin = sPrmtr == "" ? 0 : (Double.Parse(sPrmtr) * fSensitivity) / 100;
                    sPrmtr = XmlGetParm(XML_DY_CNT_MRGN_ID); /// get relevant parameter
                    double fDyCntMargin = sPrmtr == "" ? 0 : (Double.Parse(sPrmtr) * fSensitivity) / 100;
                    this.logger.Info("--------------------------------------------------------", true, default(MethodPhase), null, nameof(UpdateActvtCnfig));
                    this.logger.Info("Const margin weight :" + fFixMargin, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));
                    this.logger.Info("Standard score margin weight :" + fStdScrMargin, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));
                    this.logger.Info("Day count margin weight :" + fDyCntMargin, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));
                    this.logger.Info("--------------------------------------------------------", true, default(MethodPhase), null, nameof(UpdateActvtCnfig));
                    this.logger.Info("1. Const margin is :" + fFixMargin, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));                        
                    // This effect scales the lowest retained day count. For example, 8 × 0.1 =
                    // 0.8.
                    double fConstEffect = iMidle * fFixMargin;
                    this.logger.Info("1.1 Const margin effect (" + iMidle + " x " + fFixMargin + ")  :" + fConstEffect, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));

                    // Standard deviation relative to the average. A zero average gives 0 here and
                    // avoids a division by zero.
                    double fStdrdScr = iAvrg == 0 ? 0 : iDataStd / iAvrg;
                    this.logger.Info("2. Standard score is :" + fStdrdScr, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));
                    // This is zero when the deviation exceeds the average. Otherwise, with average
                    // 11, deviation 2 and weight 0.1, it is 11 × 0.1 × (1 − 0.18) ≈ 0.9.
                    double fStndrScrEffect = iAvrg < iDataStd ? 0 : iAvrg * fStdScrMargin * (1 - fStdrdScr);
                    this.logger.Info("2.1 Standard score margin effect ( ( " + iMidle + " x " + fStdScrMargin + ") x  ( 1- " + fStdrdScr + " ) )  :" + fStndrScrEffect, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));

                    this.logger.Info("3. Day count is :" + iDayCnt, true, default(MethodPhase), null, nameof(UpdateActvtCnfig));
                    // Fewer active days in the 120-day window give a larger effect. For example, 8
                    // × 0.1 × (1 − 60/120) = 0.4.
                    double fDyContEffect = iMidle * fDyCntMargin * (1 - (iDayCnt / (double)LowActivityAnalyzer.HIST_WIND_SPAN));
                    this.logger.Info("", "3.1 Dy count margin effect ( ( " + iMidle + " x " + fDyCntMargin + ") x  ( 1- ( " + iDayCnt + "/" + LowActivityAnalyzer.HIST_WIND_SPAN + " ) )  :" + fDyContEffect);
                    // Continuing the example, 0.8 + 0.9 + 0.4 = 2.1. Adding 0.5 and truncating
                    // gives 2. A non-positive margin becomes 1.
                    iClcltd = fConstEffect + fStndrScrEffect + fDyContEffect;
                    iClcltd = (int)(iClcltd + 0.5);
                    iClcltd = iClcltd <= 0 ? 1 : iClcltd;
                    this.logger.Info("", "4. Margin = ( ConstEffect + DyContEffect + StandardScoreEffect )=" + iClcltd);
                    // Continuing the example, 8 − 2 gives a threshold of 6. Any result at or below
                    // zero is raised to 1.
                    iMidle -= (int)iClcltd;
                    iMidle = iMidle <= 0 ? 1 : iMidle;
                    this.logger.Info("", "5. Low activity configuration :" + iMidle);
                    // Inserts the new row with state 0 and alert type 1. Its parameters are the
                    // threshold, the lowest retained day count, the average and the standard
                    // deviation.
                    DBObject.Insert("[ActvtSceDataTbl]", "[iCpId],[iDevId],[bBypass],[iActvtScenarioId],[iAlertType],[iParm1],[iParm2],[iParm3],[iParm4],[iState]"
                        , sCpId + "," + sDvTypeId + ",0," + sSceId + ",1," + iMidle + "," + iDvCnt + "," + iAvrg + "," + iDataStd + ",0", "");
                }
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
            catch (Exception e)
            {
                this.logger.Error(e);
                if (Reader != null)
                {
                    Reader.Close();
                }
                if (DBObject != null)
                {
                    DBObject.DbClose();
                }
            }
        }
        /// <summary>
        /// sCpInRange must be non-empty, because the first log line reads its first and last
        /// elements before the try block. Exceptions from the helpers do not reach this method,
        /// since they log and swallow their own. The rethrow only passes on errors raised here
        /// directly.
        /// </summary>
        public virtual void Update(ref string[] sCpInRange)
        {
            this.logger.Info($"Update AbnormalActivity sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length-1]}" , true, MethodPhase.Start, null, nameof(Update));
            try
            {

                // Progress is logged every tenth of the ids. With fewer than 10 ids, iPrcnt is 0
                // and no progress lines are written.
                int iPrcnt = sCpInRange.Count() / 10;
                int iInPrcnt = 0;
                int iSceId;
                foreach (string sCpId in sCpInRange)
                {
                    List<CpSceneInfo> lstCpSceInRange = this.GetCpSceInRange(sCpId);
                    // Retires the id's current state-0 alert-type-1 rows before the loops below
                    // insert replacements.
                    ChangeCnfigState(sCpId, "1");
                    foreach (CpSceneInfo SceInf in lstCpSceInRange)
                    {

                        // iSceId is set inline so that the same scenario id goes to both the
                        // device lookup and UpdateActvtCnfig.
                        foreach (string sDevId in this.GetCpDvSceInRange(sCpId, ((iSceId = SceInf.iSceId)).ToString()))
                        {
                            UpdateActvtCnfig(sCpId, sDevId, iSceId.ToString(), SceInf.sSceStart, SceInf.sSceEnd);
                        }
                    }
                    // The check runs before the increment, so the first id logs 0%. With 50 ids,
                    // iPrcnt is 5, and after 10 ids the log shows 10 × 10 / 5 = 20%.
                    if (iPrcnt > 0 && iInPrcnt % iPrcnt == 0)
                    {
                        this.logger.InfoS("Update() low activity " + (iInPrcnt * 10 / iPrcnt).ToString() + "% percents done");
                    }
                    iInPrcnt++;
                }
                this.logger.Info($"Update AbnormalActivity sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.End, null, nameof(Update));

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
