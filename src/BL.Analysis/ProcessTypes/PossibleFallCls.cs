/*
 * Computes and stores a per-device "possible fall" duration threshold for each care point in a
 * batch. Update walks each care point's scenarios, picks the devices for each one, and calls
 * UpdatePsblFllCnfig per device. That method reads the recent history of action durations within
 * the scenario's hours, discards outlier days, and takes the highest remaining daily peak. It then
 * adds a margin weighted by the care point's sensitivity and inserts the result as a new row in
 * ActvtSceDataTbl. Margin weights and base margins come from the fixed XML configuration through
 * XmlGetParm, and each helper opens and closes its own SqlDatabase.
 */
using BL.DB;
using BL.Streems;
using PostSharp.Patterns.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using WeR.Infrastructure.Logging;

namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// Runs as a LowActivityAnalyzer through the Update override; HIST_WIND_SPAN, GetCpSceInRange,
    /// GetCpDvSceInRange and ChangeCnfigState come from the base class.
    /// </summary>
    public class PossibleFallCls : LowActivityAnalyzer
    {
        private readonly Logger logger;

        public PossibleFallCls()
        {
            logger = new Logger(typeof(PossibleFallCls), WeR.Infrastructure.Logging.Entites.WeRLogicalUnit.PossibleFall);
        }

        /// <summary>
        /// Reads one parameter from the fixed XML configuration, keyed by the Phase1Cls
        /// configuration id and the given parameter id; a new Phase1Cls is built on every call.
        /// </summary>
        private string XmlGetParm(int iPramId)
        {
            string sParm = "";

            Phase1Cls pClass = new Phase1Cls();
            sParm = new XmlData(pClass.Phase1FixedCnfig).XmlRead("/fixed_cnfig/cd[id", pClass.iXmlCnfigId, iPramId);

            return sParm;
        }

        /// <summary>
        /// Lower bound on a threshold that got a margin: any result below 70 is raised to 70.
        /// </summary>
        private const int MINML_FL_CNFIG = 70;
        /// <summary>
        /// Scenario index treated as the general scenario: it covers every device seen in the
        /// window and skips the sensitivity gate.
        /// </summary>
        private const int GN_SCE_ID = 5;
        private const double MARGIN_VL = 1.25;
        private const double MARGIN_REF = 1.0;
        private const int STDV_PRCNT = 25;

        private const int XML_CNST_MRGN_ID = 17;
        private const int XML_STD_SCR_MRGN_ID = 18;
        private const int XML_DY_CNT_MRGN_ID = 19;
        private const int XML_RLTV_VL_MRGN_ID = 23;

        /// <summary>
        /// Device ids 4 and 5 mark a scenario as holding a combined device; 4 is also reused as an
        /// index into iCompensation.
        /// </summary>
        private const int RESTROOM_TYPE = 4;
        private const int BATHROOM_TYPE = 5;

        /// <summary>
        /// Device id used for the combined device, and the associated device group looked up in
        /// IsCombined.
        /// </summary>
        private const int COMBINED_ACTVT_BASE = 20;
        /// <summary>
        /// Fallback minimum alert value used when the default scenario table returns 0.
        /// </summary>
        private int UNKNOWN_ACTVT_TYPE_BASE = 300;

        /// <summary>
        /// XML parameter ids of the per-device base margins, indexed by device id minus one; ids
        /// above 8 use the last entry.
        /// </summary>
        private int[] iCompensation = { 24, 25, 26, 27, 28, 29, 30, 31 };
        /// <summary>
        /// Share of expected days a device must show activity on before a threshold is computed,
        /// e.g. 108 of 120 days gives 0.9.
        /// </summary>
        private const double SNSTVT_TH = 0.9;

        /// <summary>
        /// update  Possible fall configuration
        /// </summary>
        private void UpdatePsblFllCnfig(string sCpId, string sDvTypeId, string sSceId, string sSceStart, string sSceEnd, int iSceIndx)
        {
            SqlDataReader sqlSlct = null;
            SqlDatabase db = null;
            int iRow = 0;
            bool bIsFollowMidnit;
            int iCountAtHome;
            // The window runs from midnight HIST_WIND_SPAN days ago up to, but not including,
            // midnight today.
            DateTime dtWndStart = DateTime.Now;
            dtWndStart = dtWndStart.AddDays(-HIST_WIND_SPAN);

            DateTime dtWndEnd = DateTime.Now;
            string sLaxDays = $"( [StartTime]>'{string.Format("{0:yyyy-MM-dd}", dtWndStart)}  00:00:00.000' AND [StartTime]<'{string.Format("{0:yyyy-MM-dd}", dtWndEnd)} 00:00:00.000')";

            try
            {
                db = new SqlDatabase();
                // Only the two-digit hours are compared, e.g. start "22:00:00" and end "06:00:00"
                // give 22 > 6, so the range wraps past midnight.
                bIsFollowMidnit = int.Parse(sSceStart.Substring(0, 2)) > int.Parse(sSceEnd.Substring(0, 2));

                // For a wrapping range the filter becomes two ORed ranges, start to 23:59:59 and
                // 00:00:00 to end; otherwise it is a single start-to-end range on the time of day.
                string sHoursWhere = " ( "
                                     + (bIsFollowMidnit ?
                        "( convert(varchar, [StartTime], 108) >= '" + sSceStart + "' AND  convert(varchar, [StartTime], 108) <  '23:59:59' ) OR "
                        + "( convert(varchar,[StartTime], 108) >= '00:00:00' AND  convert(varchar, [StartTime], 108) <  '" + sSceEnd + "' )"
                        : "convert(varchar, [StartTime], 108) >= '" + sSceStart + "' AND convert(varchar, [StartTime], 108) <  '" + sSceEnd + "'")
                                     + " )";

                double fOrigVal = 0;
                string sBuildStr = "";

                // Counts the distinct calendar dates (style 103, dd/mm/yyyy) on which this device
                // had actions in the scenario hours within the window.
                iCountAtHome = db.GetId("[ActionTbl]", "COUNT(DISTINCT(convert(varchar, [StartTime], 103)))", sHoursWhere + " AND " + sLaxDays + " AND [iCpId]=" + sCpId + " AND [iDevId]=" + sDvTypeId);
                // A zero result from the period table falls back to 120 expected days.
                int iNumOfOccurences = db.GetId("[DvPriodTbl]", "[iCountAtHome]", "[iActvtScenarioId]=" + sSceId + " AND [iDevTypeId]=" + sDvTypeId);
                iNumOfOccurences = iNumOfOccurences == 0 ? 120 : iNumOfOccurences;

                double fAvg4Stdv = 0, fStdv = 0, fAvg = 0;
                // Combined device 20 maps to index 4 (parameter 28); ids above the array length
                // map to the last index (parameter 31); others use id minus one, e.g. device 3
                // gives index 2 and parameter 26.
                int iSnsIndex = (int.Parse(sDvTypeId) == COMBINED_ACTVT_BASE) ? RESTROOM_TYPE : (int.Parse(sDvTypeId) > iCompensation.Count() ? iCompensation.Count() - 1 : int.Parse(sDvTypeId) - 1);
                int iSnsMrgnin = int.Parse(XmlGetParm(iCompensation[iSnsIndex])); // heuristic base margin

                // is sensitivity enough
                bool bSnstvtNough = (double)(iCountAtHome / (double)iNumOfOccurences) >= SNSTVT_TH || iSceIndx == GN_SCE_ID;
                bool bIsValid = false;

                // Each pass takes the day with the largest daily peak not yet excluded, then
                // excludes that day. If that peak exceeds the mean plus four standard deviations
                // of the top 25% of the remaining daily peaks, plus the base margin, it counts as
                // an outlier and the loop repeats. The loop ends once a peak is accepted or no
                // rows are left.
                while (!bIsValid && bSnstvtNough)
                {
                    // Get max value

                    sqlSlct = db.SelectData("[ActionTbl]",
                                                              "TOP 1 convert(varchar, [StartTime], 103) AS Dt " //use the first date
                                                              + ", MAX([Duration]) AS iDur",
                                                              sHoursWhere
                                                              + " AND " + sLaxDays
                                                              + " AND [iCpId]=" + sCpId + " AND [iDevId]=" + sDvTypeId
                                                               + sBuildStr + (sBuildStr != "" ? ")" : "")
                                                              + " GROUP BY convert(varchar, [StartTime], 103)", //group by date
                                                              "iDur DESC");

                    bIsValid = true;

                    // If no row is read, bIsValid stays true and the statistics step is skipped,
                    // so the loop ends with fOrigVal holding the last peak read, or 0.
                    if (sqlSlct != null)
                    {
                        if (sqlSlct.Read())
                        {
                            logger.InfoS("in: !bStop && bValid  row: " + iRow++, "UpdatePsblFllCnfig");
                            // The first exclusion opens a parenthesis, and each query closes it,
                            // so the clause reads AND (date!='a' AND date!='b').
                            sBuildStr += " AND " + ((sBuildStr == "") ? "(" : "") + "convert(varchar, [StartTime], 103)!='" + sqlSlct.GetString(0) + "'";

                            fOrigVal = sqlSlct.GetDouble(1);
                            bIsValid = false;
                            bSnstvtNough = true;
                        }
                        sqlSlct.Close();
                    }

                    // Get STDEV
                    if (!bIsValid)
                    {
                        // The derived table holds the daily peaks of the top 25% of remaining days
                        // by peak. Because the candidate day is already excluded, it does not
                        // affect its own test.
                        sqlSlct = db.SelectData("( SELECT  TOP " + STDV_PRCNT + " PERCENT convert(varchar, [StartTime], 103) AS Dt "
                                                  + ", MAX([Duration]) AS iDur FROM [ActionTbl] WHERE "
                                                   + sHoursWhere + " AND " + sLaxDays
                                                  + " AND [iCpId]=" + sCpId + " AND [iDevId]=" + sDvTypeId + sBuildStr + (sBuildStr != "" ? ")" : "")
                                                  + " GROUP BY convert(varchar, [StartTime], 103) ORDER BY iDur DESC"
                                                     + " ) AS derivedtbl_1", "AVG( iDur ) + ( 4 * STDEV(iDur) ) AS fAvg4Stdv "
                                                       + ", STDEV(iDur) "
                                                       + ", AVG ( iDur ) "
                                                       , "", "");

                        bIsValid = true;
                        if (sqlSlct != null)
                        {
                            // A null first column, such as a standard deviation over one row, ends
                            // the loop with the current peak accepted.
                            if (sqlSlct.Read() && !sqlSlct.IsDBNull(0))
                            {
                                fAvg4Stdv = sqlSlct.IsDBNull(0) ? 0 : sqlSlct.GetDouble(0);
                                fStdv = sqlSlct.IsDBNull(1) ? 0 : sqlSlct.GetDouble(1);
                                fAvg = sqlSlct.IsDBNull(2) ? 0 : sqlSlct.GetDouble(2);
                                if (fAvg4Stdv + iSnsMrgnin < fOrigVal)
                                {
                                    bIsValid = false;
                                }
                            }
                            sqlSlct.Close();
                        }
                    }
                }

                if (bSnstvtNough || iSceIndx == GN_SCE_ID)
                {
                    logger.Info("", "******************************************************");
                    logger.Info("", "Possible fall ( Cp :" + sCpId + " ; device id : " + sDvTypeId + " ; Start hour : " + sSceStart + " ; End hour : " + sSceEnd + ")");

                    // The threshold starts from the accepted daily peak, not from the statistics
                    // computed in the loop.
                    fAvg4Stdv = fOrigVal;
                    logger.InfoS("Original val is:" + fAvg4Stdv, "UpdatePsblFllCnfig");

                    bool bMrgnnInRng = true; //don't override the shortest action period calculation
                    // For the general scenario the value is raised to at least the default minimum
                    // alert and to at least the largest active stored value minus one. The margin
                    // is applied only if one of these was below the value, e.g. peak 250 and
                    // minimum 300 give 300 with no margin unless the stored maximum minus one
                    // exceeds 300.
                    if (iSceIndx == GN_SCE_ID)
                    {
                        int iMinAlrt = db.GetId("[DefultActvtSceDataTable]", "[iParm1]", "[iAlertType]=4 AND [iDevId]=" + sDvTypeId);
                        iMinAlrt = iMinAlrt == 0 ? UNKNOWN_ACTVT_TYPE_BASE : iMinAlrt;

                        bMrgnnInRng = iMinAlrt < fAvg4Stdv;

                        fAvg4Stdv = iMinAlrt < fAvg4Stdv ? (int)fAvg4Stdv : iMinAlrt;

                        // Largest iParm1 among active (state 0) possible-fall rows of this device
                        // and care point, less one.
                        int iPssbFllSnsCnfg = db.GetMaxId("[iParm1]", "[ActvtSceDataTbl]", "[iAlertType]=2 AND [iDevId]=" + sDvTypeId
                                                                               + " AND [iCpId]=" + sCpId + " AND [iState]=0") - 1;

                        bMrgnnInRng = bMrgnnInRng || iPssbFllSnsCnfg > fAvg4Stdv;

                        fAvg4Stdv = iPssbFllSnsCnfg < fAvg4Stdv ? (int)fAvg4Stdv : iPssbFllSnsCnfg;
                    }

                    if (bMrgnnInRng)
                    {
                        // The stored sensitivity is scaled by 10/100, e.g. 50 gives 5.0, and each
                        // XML weight below is then multiplied by it and divided by 100, e.g.
                        // weight 20 gives 1.0.
                        double fSesitiv = db.GetId("[CpUsrTbl]", "[iSnstvt]", "[iCpId]=" + sCpId) * (10.0) / 100.0;
                        logger.Info("", "Sensitivity is:" + fSesitiv);
                        string sCnstMrgn = XmlGetParm(XML_CNST_MRGN_ID);
                        // An empty XML parameter gives a weight of 0, which removes that margin
                        // term.
                        double fCnstMrgn = sCnstMrgn == "" ? 0 : double.Parse(sCnstMrgn) * fSesitiv / 100.0;
                        string sStndrdScr = XmlGetParm(XML_STD_SCR_MRGN_ID);
                        double fStndrdScr = sStndrdScr == "" ? 0 : double.Parse(sStndrdScr) * fSesitiv / 100.0;
                        string sDyCnt = XmlGetParm(XML_DY_CNT_MRGN_ID);
                        double fDyCnt = sDyCnt == "" ? 0 : double.Parse(sDyCnt) * fSesitiv / 100.0;
                        string sRltvVl = XmlGetParm(XML_RLTV_VL_MRGN_ID);
                        double fRltvMrgn = sRltvVl == "" ? 0 : double.Parse(sRltvVl) * fSesitiv / 100.0;

                        logger.Info("", "Value before margine is :" + fAvg4Stdv);
                        logger.Info("", "--------------------------------------------------------");
                        logger.Info("", "Heuristic base margin :" + iSnsMrgnin);
                        logger.Info("", "Const margin weight :" + fCnstMrgn);
                        logger.Info("", "Standard score margin weight :" + fStndrdScr);
                        logger.Info("", "Day count margin weight :" + fDyCnt);
                        logger.Info("", "relative val margin weight :" + fRltvMrgn);
                        logger.Info("", "--------------------------------------------------------");

                        logger.Info("", "1. Relative margin is :" + fRltvMrgn);

                        // The relative term scales with the threshold itself, while the constant,
                        // standard-score and day-count terms scale the device's base margin.
                        double fRltMargEfct = fAvg4Stdv * fRltvMrgn;
                        logger.Info("", "1.1 Relative margin effect (" + fAvg4Stdv + " x " + fRltvMrgn + ")  :" + fRltMargEfct);

                        logger.Info("", "1. Const margin is :" + fCnstMrgn);

                        double fCnstMrgEfct = iSnsMrgnin * fCnstMrgn;
                        logger.Info("", "1.1 Const margin effect (" + iSnsMrgnin + " x " + fCnstMrgn + ")  :" + fCnstMrgEfct);

                        // The coefficient of variation, stdev/avg; its term drops to 0 when the
                        // spread exceeds the mean, so a noisier history adds less margin.
                        double fStdrScor = fAvg == 0 ? 0 : fStdv / fAvg;
                        logger.Info("", "2. Standard score is :" + fStdrScor);
                        double fStdrScorEffct = fAvg < fStdv ? 0 : (iSnsMrgnin * fStndrdScr * (1 - (fStdrScor)));
                        logger.Info("", "2.1 Standard score margin effect ( ( " + iSnsMrgnin + " x " + fStndrdScr + ") x "
                                              + " ( 1- " + fStdrScor + " ) )  :" + fStdrScorEffct);

                        logger.Info("", "3. Day count is :" + iCountAtHome);
                        // The fewer active days in the window, the larger this term, e.g. 60
                        // active days over a 120-day window halves it.
                        double fDyCntEffct = iSnsMrgnin * fDyCnt * (1 - (iCountAtHome / (double)HIST_WIND_SPAN));
                        logger.Info("", "3.1 Dy count margin effect ( ( " + iSnsMrgnin + " x " + fDyCnt + ") x "
                                              + " ( 1- ( " + iCountAtHome + "/" + 120 + " ) )  :" + fDyCntEffct);

                        double fMargnVal = fRltMargEfct + fCnstMrgEfct + fStdrScorEffct + fDyCntEffct;
                        logger.Info("", "4. Margin = ( RltvMarginEffect + DyContEffect + StandardScoreEffect )=" + fMargnVal);

                        // The margin sum is truncated to an integer before it is added.
                        fAvg4Stdv = fAvg4Stdv + (int)fMargnVal;
                        fAvg4Stdv = fAvg4Stdv < MINML_FL_CNFIG ? MINML_FL_CNFIG : fAvg4Stdv;
                    }

                    logger.Info("", "5. Possible fall configuration :" + fAvg4Stdv);

                    // Stored as a new active, non-bypassed row with alert type 2 and the threshold
                    // truncated to an integer in iParm1.
                    db.Insert("[ActvtSceDataTbl]", "[iCpId],[iDevId],[bBypass],[iActvtScenarioId],[iAlertType],[iParm1],[iState]",
                                                        sCpId + "," + sDvTypeId + ",0," + sSceId + ",2,"
                                                        + (int)fAvg4Stdv + ",0", ""
                                             );
                }

                if (db != null)
                {
                    db.DbClose();
                }

            }
            catch (Exception e)
            {
                logger.Error(e, "UpdatePsblFllCnfig");

                if (sqlSlct != null)
                {
                    sqlSlct.Close();
                }

                if (db != null)
                {
                    db.DbClose();
                }
            }
        }

        /// <summary>
        /// Returns distinct device ids, in ascending order, with actions for the care point in the
        /// history window, leaving out ids 2 and 99; returns an empty or partial list if the query
        /// fails.
        /// </summary>
        public List<string> GetCpDvIds(string sCpId)
        {
            SqlDataReader sqlSlct = null;
            SqlDatabase db = null;
            var devIds = new List<string>();

            DateTime dtWndStart = DateTime.Now;
            dtWndStart = dtWndStart.AddDays(-HIST_WIND_SPAN);

            DateTime dtWndEnd = DateTime.Now;
            string sLaxDays = $"( [StartTime]>'{string.Format("{0:yyyy-MM-dd}", dtWndStart)}  00:00:00.000' AND [StartTime]<'{string.Format("{0:yyyy-MM-dd}", dtWndEnd)} 00:00:00.000')";

            try
            {
                db = new SqlDatabase();

                sqlSlct = db.SelectData("[ActionTbl]",
                                                         "DISTINCT( [iDevId] ) iDvId "
                                                         , "[iCpId]=" + sCpId
                                                         + " AND [iDevId]!=2 AND [iDevId]!=99"
                                                         + " AND " + sLaxDays,
                                                         "iDvId"
                                                         );

                if (sqlSlct != null)
                {
                    while (sqlSlct.Read())
                    {
                        devIds.Add(sqlSlct.GetInt32(0).ToString());
                    }
                    sqlSlct.Close();
                }

                if (db != null)
                {
                    db.DbClose();
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "GetCpDvIds");

                if (sqlSlct != null)
                {
                    sqlSlct.Close();
                }

                if (db != null)
                {
                    db.DbClose();
                }
            }

            return devIds;
        }

        /// <summary>
        /// True when the care point's installation has a nonzero iDevRoomId for device group 20;
        /// any exception yields false.
        /// </summary>
        public bool IsCombined(string sCpId)
        {
            bool isCombined = false;

            SqlDatabase db = null;
            try
            {
                db = new SqlDatabase();
                isCombined = db.GetId("[InstallationTbl]", "[iDevRoomId]",
                                            "[iCpId]=" + sCpId + " AND [iAssociatedDevGroup]=" + COMBINED_ACTVT_BASE) != 0;

                db.DbClose();

            }
            catch (Exception)
            {
                if (db != null)
                {
                    db.DbClose();
                }
            }

            return isCombined;
        }

        /// <summary>
        /// True when the scenario's device list contains id 4 or 5.
        /// </summary>
        private bool IsCombinedDevInSet(List<string> sDvInSce)
        {
            foreach (var sDvId in sDvInSce)
            {
                if (sDvId == RESTROOM_TYPE.ToString()
                    || sDvId == BATHROOM_TYPE.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Expects a non-empty array, since the first and last elements are logged. For each care
        /// point it marks its configuration state, then computes one threshold per device per
        /// scenario.
        /// </summary>
        public override void Update(ref string[] sCpInRange)
        {
            logger.Info($"Update PossibleFall sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, WeR.Infrastructure.Logging.Entites.MethodPhase.Start);

            // Progress is logged every count/10 care points, e.g. 25 care points give a step of 2
            // and log 0%, 10%, 20% and so on; fewer than 10 care points log no progress.
            int modulu = sCpInRange.Count() / 10;
            int j = 0;

            foreach (string sCpId in sCpInRange)
            {
                var scenSets = GetCpSceInRange(sCpId, true);

                ChangeCnfigState(sCpId, "2");
                foreach (var scenSet in scenSets)
                {
                    List<string> lstDvIds = null;

                    // The general scenario uses every device seen in the window; other scenarios
                    // use their assigned devices.
                    if (scenSet.iSceIndx == GN_SCE_ID)
                    {
                        lstDvIds = GetCpDvIds(sCpId);
                    }
                    else
                    {
                        lstDvIds = GetCpDvSceInRange(sCpId, scenSet.iSceId.ToString());

                        // If this devId is combined devise
                        if (IsCombined(sCpId) && IsCombinedDevInSet(lstDvIds))
                        {
                            lstDvIds.Add(COMBINED_ACTVT_BASE.ToString());
                        }
                    }

                    if (lstDvIds != null)
                    {
                        foreach (var dvId in lstDvIds)
                        {
                            UpdatePsblFllCnfig(sCpId, dvId, scenSet.iSceId.ToString(), scenSet.sSceStart, scenSet.sSceEnd, scenSet.iSceIndx);
                        }
                    }
                }
                if ((modulu > 0) && (j % modulu == 0))
                    logger.Info("", "Update() Possible fall " + (((j * 10) / modulu)) + "% percents done");
                j++;
            }

            logger.Info($"Update PossibleFall sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, WeR.Infrastructure.Logging.Entites.MethodPhase.End);
        }
    };
}
