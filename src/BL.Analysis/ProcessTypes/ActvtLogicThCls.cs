/*
 * Computes statistical thresholds for each cp id and report rule from roughly 120 days of recorded
 * activity, and stores them in ActvtLogicThresholdTbl. Update walks the given cp ids. For each id
 * it loads that id's report rules through GetReportRules and its monitoring-day count, then calls
 * SaveThresholds once per rule. SaveThresholds builds SQL text that gives one value per day for
 * the rule type, drops outlying days using bounds taken from the top and bottom quarters, and
 * reads the average, standard deviation, minimum and maximum. It blends these with margins from
 * the fixed XML configuration (read by XmlGetParm) scaled by the cp's sensitivity, then replaces
 * the stored row. Each method opens and closes its own SqlDatabase objects, so the calls share
 * only the constants and the logger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// A class responsible for updating Activity Logic Thresholds
    /// </summary>
    public class ActvtLogicThCls
    {
        /// <summary>
        /// An historic window size for analysis
        /// </summary>
        private const int HIST_WIND_SPAN = 120; // ~ 3-4 months

        /// <summary>
        /// Action rule type (cluster = 3)
        /// </summary>
        private const int ACTION_ID = 2;

        /// <summary>
        /// stimulus device type (action rule type)
        /// </summary>
        private const int CLUST_ID = 3;

        /// <summary>
        /// Night crossings over start times windows (period end)
        /// </summary>
        private const string NIGHT_CROSS1 = "00:00:00";

        /// <summary>
        /// Night crossings over start times windows (period start)
        /// </summary>
        private const string NIGHT_CROSS2 = "23:59:59";

        /// <summary>
        /// Possible error ratio calculation of thresholds
        /// </summary>
        private const double POSB_ERR_RTIO = 2.3;

        /// <summary>
        /// At home days min ratio to computed to evaluate 
        /// </summary>
        private const double AT_HM_RTO = 0.8;

        // xml fixed cnfig parameters
        /// <summary>
        /// The margin for constant part of the calculated threshold
        /// for a given device type
        /// </summary>
        private const int XML_CNST_MRGN_ID = 20;

        /// <summary>
        /// The margin for standard deviation variable part 
        /// of the calculated threshold for a given device type
        /// </summary>
        private const int XML_STD_SCR_MRGN_ID = 21;

        /// <summary>
        /// For a given device type how often does the variable part margin 
        /// of the calculated threshold has to be taken into consideration
        /// in terms of the number if days in the 120 days historic determined wnd
        /// </summary>
        private const int XML_DY_CNT_MRGN_ID = 22;

        /// <summary>
        /// configurable number of days that are considered "valid"
        /// for aggregated threshold calculations
        /// </summary>
        private const int VLID_CNFIG_DAYS = 30;

        /// <summary>
        /// FRIDGE  - we should have the same id´s in the device type tbl on both DBs - like a lookup
        /// table and be able to select or update the id according to text descript.
        /// </summary>
        private const int FRIDGE_TYPE = 1;

        /// <summary>
        /// RESTROOM  - we should have the same id´s in the device type tbl on both DBs - like a lookup
        /// table and be able to select or update the id according to text descript.
        /// </summary>
        private const int RESTROOM_TYPE = 4;

        /// <summary>
        /// BATHROOM  - we should have the same id´s in the device type tbl on both DBs - like a lookup
        /// table and be able to select or update the id according to text descript.
        /// </summary>
        private const int BATHROOM_TYPE = 5;

        /// <summary>
        /// A base for combined places
        /// </summary>
        private const int COMBINED_ACTVT_BASE = 20;

        /// <summary>
        /// Generic internal logger instance.
        /// </summary>
        private readonly Logger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActvtLogicThCls"/> class.
        /// Constructor
        /// </summary>
        public ActvtLogicThCls()
        {
            // The logger is tagged with this type and the UpdateAnalysisConstants unit.
            // SaveThresholds uses it for errors and Update for progress, while GetReportRules logs
            // through UpdateAnalysisConstants.logger instead.
            logger = new Logger(typeof(ActvtLogicThCls), WeRLogicalUnit.UpdateAnalysisConstants);
        }

        #region Private Methods

        /// <summary>
        /// Retrieves the report rules.
        /// </summary>
        /// <param name="sCpId">The cp unique identifier.</param>
        /// <returns></returns>
        private List<ActvtReportRules> GetReportRules(string sCpId)
        {
            /* Return list of Object ActvtReportRules */
            var lReports = new List<ActvtReportRules>();
            // The id is concatenated into the WHERE clause below, so only text that parses as an
            // int reaches the query. Anything else returns the empty list without creating a
            // database object.
            if (!int.TryParse(sCpId, out _))
            {
                return lReports;
            }

            // Declared outside the try so the catch block can close whatever was opened before a
            // failure.
            SqlDataReader sqlResults = null;
            // sqlDb supplies the row reader, and the separate sqlConStatus runs the per-row
            // GetItem lookups while that reader is still being read.
            SqlDatabase sqlConStatus = null, sqlDb = null;
            try
            {
                sqlConStatus = new SqlDatabase();
                sqlDb = new SqlDatabase();
                // Columns are read by position, so the order of this select list must match the
                // Get calls below. Style 108 turns each period time into "hh:mm:ss" text, and only
                // logic rows with a non-zero iReportRulesetId are returned.
                sqlResults = sqlDb.SelectData("CpUsrTbl INNER JOIN ActvtLogicTbl ON CpUsrTbl.ActvtLogicTbl_iSetId = ActvtLogicTbl.iSetId INNER JOIN ReportRulesTbl INNER JOIN RulePeriodTbl ON ReportRulesTbl.iRulePeriodId = RulePeriodTbl.iRulePeriodId INNER JOIN RuleTbl ON ReportRulesTbl.iRuleId = RuleTbl.iRuleId ON ActvtLogicTbl.iSubSetId = ReportRulesTbl.iActvtSubSetId", "ReportRulesTbl.iReportSetId, ActvtLogicTbl.iDevId, ActvtLogicTbl.iMinDuration, ActvtLogicTbl.iAnalysisTypeId, RuleTbl.iRuleName,convert(varchar, RulePeriodTbl.tPriodStartTime, 108),convert(varchar, RulePeriodTbl.tPriodEndTime, 108),ReportRulesTbl.dHeuristicMargin,ReportRulesTbl.iMainPeriodId", "CpUsrTbl.iCpId=" + sCpId + " AND ActvtLogicTbl.iReportRulesetId!=0", "");
                if (sqlResults != null)
                {
                    while (sqlResults.Read())
                    {
                        ActvtReportRules pRR = new ActvtReportRules();
                        // iRuleId holds ReportRulesTbl.iReportSetId. SaveThresholds later uses it
                        // as the iReportSetId key when it deletes and inserts threshold rows.
                        pRR.iRuleId = sqlResults.GetInt32(0);
                        // The device id and minimum duration are kept as strings because
                        // SaveThresholds concatenates them straight into its SQL comparisons.
                        pRR.sActvtType = sqlResults.GetInt32(1).ToString();
                        pRR.iMinDuration = sqlResults.GetInt32(2).ToString();
                        pRR.iAnalysisTypeId = sqlResults.GetInt32(3);
                        pRR.sRuleType = sqlResults.GetString(4);
                        // The value is fixed-width "hh:mm:ss", so Substring(0, 2) in
                        // SaveThresholds yields the hour, for example 22 from "22:30:00".
                        pRR.sStartTime = sqlResults.GetString(5); 
                        pRR.sEndTime = sqlResults.GetString(6);
                        // GetDouble requires dHeuristicMargin to be a float column. A value of
                        // another type throws, and the catch below then returns only the rules
                        // read so far.
                        pRR.dHeuristicMargin = sqlResults.GetDouble(7);
                        // A main period id of 0 means the rule has no main period, and both
                        // strings stay empty. Otherwise the start and end of that period are
                        // fetched by id, costing one extra query each.
                        pRR.sMainStart = sqlResults.GetInt32(8) != 0 ? sqlConStatus.GetItem("[RulePeriodTbl]", "convert(varchar, RulePeriodTbl.tPriodStartTime, 108)", "[iRulePeriodId]=" + sqlResults.GetInt32(8).ToString()) : "";
                        pRR.sMainEnd = sqlResults.GetInt32(8) != 0 ? sqlConStatus.GetItem("[RulePeriodTbl]", "convert(varchar, RulePeriodTbl.tPriodEndTime, 108)", "[iRulePeriodId]=" + sqlResults.GetInt32(8).ToString()) : "";
                        lReports.Add(pRR);
                    }

                    // On the normal path the reader is closed before either database object.
                    sqlResults.Close();
                }

                if (sqlConStatus != null)
                {
                    sqlConStatus.DbClose();
                }

                if (sqlDb != null)
                {
                    sqlDb.DbClose();
                }
            }
            catch (Exception exp)
            {
                // Any failure ends reading, but the list is still returned with whatever rules
                // were added before the exception, so callers can get a partial set.
                UpdateAnalysisConstants.logger.Error(exp, "GetReportRules");
                if (sqlResults != null)
                {
                    sqlResults.Close();
                }

                if (sqlConStatus != null)
                {
                    sqlConStatus.DbClose();
                }

                if (sqlDb != null)
                {
                    sqlDb.DbClose();
                }
            }

            return lReports;
        }

        /// <summary>Xml the get parm.</summary>
        /// <param name="iPramId">The i pram unique identifier.</param>
        /// <returns></returns>
        private string XmlGetParm(int iPramId)
        {
            /* GET PARAM FROM SYSTEM CONFIGURATION TABLE */
            string sThshld;
            // A new Phase1Cls is built on every call to supply both the fixed-config XML text and
            // the config id that scope the lookup.
            var oPhase1 = new Phase1Cls();
            var oXml = new XmlData(oPhase1.Phase1FixedCnfig);
            // The entry is looked up by the given parameter id under the fixed_cnfig cd nodes.
            // SaveThresholds treats an empty result as "no margin" and uses 0.
            sThshld = oXml.XmlRead("/fixed_cnfig/cd[id", oPhase1.iXmlCnfigId, iPramId);
            return sThshld;
        }

        /// <summary>
        /// Gets the minimum duration.
        /// </summary>
        /// <param name="sXmlDevStr">The xml device string.</param>
        /// <param name="sCpId">The cp unique identifier.</param>
        /// <returns></returns>
        private string GetMinDuration(string sXmlDevStr, string sCpId)
        {
            /* GET SYSTEM MININUM DURATION */
            SqlDatabase oDb = null;
            // Stays 0 when the lookup throws, so a failed query makes the caller compare against a
            // minimum duration of 0.
            var iMinVal = 0;
            try
            {
                oDb = new SqlDatabase();
                // The device is matched by its ActivityDevType text rather than its id, limited to
                // the cp's logic set.
                iMinVal =
                    oDb.GetId(
                        "CpUsrTbl INNER JOIN ActvtLogicTbl ON CpUsrTbl.ActvtLogicTbl_iSetId = ActvtLogicTbl.iSetId INNER JOIN ActvtDevTbl ON ActvtLogicTbl.iDevId = ActvtDevTbl.ActivityDevId",
                        "ActvtLogicTbl.iMinDuration",
                        "CpUsrTbl.iCpId=" + sCpId + " AND ActvtDevTbl.ActivityDevType='" + sXmlDevStr + "'");
                // Closed on success here, and in the catch on failure. The exception itself is
                // swallowed.
                oDb.DbClose();
            }
            catch (Exception)
            {
                if (oDb != null)
                {
                    oDb.DbClose();
                }
            }

            // Returned as text because callers splice it directly into "[Duration]>=" and
            // "[Duration]>" conditions.
            return iMinVal.ToString();
        }

        /// <summary>
        /// Update thresholds for each caviat that has modifications
        /// It is a sub function of function main.
        /// </summary>
        /// <param name="sCpId">The cp unique identifier.</param>
        /// <param name="pRuleParms">The p rule parms.</param>
        /// <param name="iMonitoringDays">The i monitoring days.</param>
        private void SaveThresholds(string sCpId, ActvtReportRules pRuleParms, int iMonitoringDays)
        {
            // Declared outside the try so the catch block can release the reader and connection
            // after any failure.
            SqlDataReader sqlResults = null;
            SqlDatabase sqlDb = null;
            try
            {
                // These statistics stay 0 if the final query yields no row. The thresholds are
                // then built from the margins alone.
                double dAvg = 0.0, dStdDev = 0.0, minVal = 0.0, maxVal = 0.0;
                sqlDb = new SqlDatabase();
                // The history window spans from midnight 120 days back to midnight today, with
                // both ends exclusive. Events from today, and events starting exactly at the
                // start-day midnight, never count, whatever the time of day of the run.
                var dtWndStart = DateTime.Now;
                dtWndStart = dtWndStart.AddDays(-HIST_WIND_SPAN);
                var dEnd = DateTime.Now;
                var strHistWnd = "( [StartTime]>'" + string.Format("{0:yyyy-MM-dd}", dtWndStart) +
                                 "  00:00:00.000' AND [StartTime]<'" +
                                 string.Format("{0:yyyy-MM-dd}", dEnd) + " 00:00:00.000')";
                var oUsrPrsnce = new UserPrsnceCls();
                // At-home days are counted over the rule period's start and end hours only. They
                // are the denominator of the validity ratio and, for Mobility, the day count
                // itself.
                var iDaysAtHome = oUsrPrsnce.CountDaysAtHome(sCpId,int.Parse(pRuleParms.sStartTime.Substring(0, 2)), int.Parse(pRuleParms.sEndTime.Substring(0, 2)));
                // If enough monitoring days:
                if (iMonitoringDays > VLID_CNFIG_DAYS)
                {
                    // With 30 or fewer monitoring days nothing here runs, and any existing
                    // threshold row stays. Otherwise the old row for this cp and report set is
                    // deleted before any statistics query. An unmatched rule type or a later
                    // exception therefore leaves no row at all.
                    sqlDb.DeleteFromTbl("[ActvtLogicThresholdTbl]",
                        "[iCpId]=" + sCpId + " AND [iReportSetId]=" + pRuleParms.iRuleId.ToString());
                    // A start hour greater than the end hour marks a period that crosses midnight,
                    // such as 22:00:00 to 06:00:00 (22 > 6). Such periods keep events that end
                    // between 00:00:00 and the end time, or whose start hour exceeds their end
                    // hour. Otherwise, for example 08:00:00 to 12:00:00, an event counts if it
                    // starts inside, ends inside, or spans the whole period within one day of the
                    // month. The fixed-width "hh:mm:ss" strings compare correctly as text.
                    var sDateWndLt = (int.Parse(pRuleParms.sStartTime.Substring(0, 2)) >
                                      int.Parse(pRuleParms.sEndTime.Substring(0, 2)))
                        ?
                        // We take the hours that overlap the date change
                        "( ( convert(varchar, [EndTime], 108) >='" + NIGHT_CROSS1 +
                        "' AND convert(varchar, [EndTime], 108) <='" + pRuleParms.sEndTime +
                        "') OR ( ( DATEPART(hour,[StartTime]) > DATEPART(hour,[EndTime] ) ) ) )"
                        :
                        // Or take the hours that are in between the date change
                        "( ( convert(varchar, [StartTime], 108) >='" + pRuleParms.sStartTime +
                        "' AND convert(varchar, [StartTime], 108) <='" + pRuleParms.sEndTime + "') OR ( " +
                        "convert(varchar, [EndTime], 108) >='" + pRuleParms.sStartTime +
                        "' AND convert(varchar, [EndTime], 108) <='" + pRuleParms.sEndTime +
                        "') OR ( DATEPART(DAY,[StartTime] )= DATEPART(DAY,[EndTime] )  AND '" +
                        pRuleParms.sStartTime + "' >= convert(varchar, [StartTime], 108) AND '" +
                        pRuleParms.sEndTime + "' <= convert(varchar, [EndTime], 108) )) ";
                    // The 120-day window is ANDed onto the time-of-day filter, so every query that
                    // uses sDateWndLt is also bounded by date.
                    sDateWndLt = sDateWndLt + "AND " + strHistWnd;
                    // Analysis type 2 reads ActionTbl and every other type reads ClusterTbl.
                    // Several cases below override this table.
                    var sQryTble = pRuleParms.iAnalysisTypeId == ACTION_ID ? "[ActionTbl]" : "[ClusterTbl]";
                    // strDurSel is the per-day aggregate expression and modedDt the select list
                    // producing dDt and iParam. groupBySel holds the WHERE and GROUP BY text, and
                    // secDurSel keeps derived-table text for a later rebuild. When modedDt is just
                    // "iParam", sQryTble is already a derived table that exposes those columns.
                    string strDurSel = "", secDurSel = "", groupBySel = "", modedDt = "";
                    // Set only by a matching case. An unknown rule type computes nothing, and the
                    // row deleted above is not replaced.
                    var bSuccess = false;
                    // Trimmed so padding stored in the rule name column does not prevent a match.
                    switch (pRuleParms.sRuleType.Trim())
                    {
                        case "Duration":
                            if (pRuleParms.sActvtType == FRIDGE_TYPE.ToString())
                                // For planned meal walk - fridge + siting in home area (defiend as kitchen)
                            {
                                // Both are "iParam" because the derived table below already yields
                                // one value per day. Later bounds therefore filter that column
                                // directly.
                                strDurSel = modedDt = "iParam";
                                // The first part keeps days whose summed device duration reaches
                                // the minimum, with that sum as the value. The second part takes
                                // days where the sum is at least 1 but below the minimum, and uses
                                // the longest device-7 action in ActionTbl that day, if it reaches
                                // the minimum. The two day sets cannot overlap, so each day
                                // appears at most once.
                                secDurSel =
                                    "( SELECT convert(varchar, [StartTime], 103) AS dDt " +
                                    " , SUM([Duration]) AS iParam " +
                                    " FROM " + sQryTble + " WHERE [iCpId]=" + sCpId +
                                    " AND [iDevId]=" + pRuleParms.sActvtType +
                                    " AND " + sDateWndLt +
                                    " GROUP BY convert(varchar, [StartTime], 103) " +
                                    " HAVING SUM([Duration]) >=" + pRuleParms.iMinDuration +
                                    // Part 2 of the query: events done at the kitchen considered as meal walk
                                    // This part of the query will join with the first part, guaranteeing values for [Duration] are not 0
                                    " UNION " +
                                    " SELECT convert(varchar, [StartTime], 103) AS dDt " +
                                    " , MAX([Duration]) AS iParam " +
                                    " FROM [ActionTbl] WHERE convert(varchar, [StartTime], 103) IN " +
                                    "   (" +
                                    "       SELECT convert(varchar, [StartTime], 103) AS dDt " +
                                    "       FROM " + sQryTble + " WHERE [iCpId]=" + sCpId +
                                    " AND [iDevId]=" + pRuleParms.sActvtType +
                                    " AND " + sDateWndLt +
                                    " GROUP BY convert(varchar, [StartTime], 103) " +
                                    " HAVING SUM([Duration]) >= 1 AND SUM([Duration]) <" + pRuleParms.iMinDuration +
                                    "  ) AND [iCpId]=" + sCpId.ToString() + " AND [iDevId]=7" +
                                    " AND " + sDateWndLt +
                                    " GROUP BY convert(varchar, [StartTime], 103) " +
                                    " HAVING MAX([Duration]) >=" + pRuleParms.iMinDuration;

                                // The union is closed into the derivedtbl_MealWa table. groupBySel
                                // is emptied because grouping already happened inside it.
                                sQryTble = secDurSel + ")" + "AS derivedtbl_MealWa";
                                groupBySel = "";
                            }
                            else if (new PossibleFallCls().IsCombined(sCpId) && pRuleParms.sActvtType == BATHROOM_TYPE.ToString())
                            {
                                // Combine restroom+bathroom calcualtions - toilet service calculations
                                strDurSel = "CAST(SUM( warperQuery.BathDuration ) AS FLOAT )";
                                // Daily values are summed from BathDuration and grouped by the
                                // event's end date.
                                modedDt = "convert(varchar, [EndTime], 103) AS dDt " +
                                          " , " + strDurSel + "  AS iParam";
                                // Each combined cluster (device 20) longer than the combined
                                // minimum has its Duration reduced by the summed durations of
                                // restroom clusters that start strictly inside it and meet the
                                // toilet-sensor minimum. ISNULL gives 0 when there are none. For
                                // example, a 900 cluster containing restroom clusters of 120 and
                                // 180 yields a BathDuration of 600.
                                sQryTble = "( SELECT [iDevId] ,[StartTime] ,[EndTime] ,[Duration] AS CombinedDuration " +
                                           " ,[Duration] - ISNULL ( ( SELECT SUM([Duration]) FROM [ClusterTbl] AS SecQuery " +
                                           " WHERE SecQuery.[StartTime] > mainQuery.[StartTime] AND SecQuery.[StartTime] < mainQuery.[EndTime]" +
                                           " AND [iCpId]=" + sCpId +
                                           " AND [iDevId]=" + RESTROOM_TYPE.ToString() +
                                           " AND [Duration]>=" + GetMinDuration("TOILET_ROOM_SENSOR", sCpId) +
                                           " ) ,0 ) AS BathDuration" +
                                           " FROM [ClusterTbl] AS mainQuery WHERE [iCpId]=" + sCpId +
                                           " AND [iDevId]=" + COMBINED_ACTVT_BASE.ToString() +
                                           " AND [Duration]>" + GetMinDuration("BATHROOM_COMBINED", sCpId) +
                                           " ) AS warperQuery ";
                                // The minimum duration and the time and date filters apply to the
                                // outer rows only, after the restroom time has been subtracted.
                                groupBySel = " WHERE warperQuery.BathDuration >=" + pRuleParms.iMinDuration +
                                             " AND " + sDateWndLt +
                                             " GROUP BY convert(varchar, [EndTime], 103)";
                            }
                            else
                            {
                                // By default the daily value is the total duration of the device's
                                // qualifying events, dated by the day each event ends.
                                strDurSel = "CAST(SUM([Duration]) AS FLOAT )";
                                modedDt = "convert(varchar, [EndTime], 103) AS dDt " +
                                          " , " + strDurSel + "  AS iParam";
                                groupBySel = " WHERE [iCpId]=" + sCpId +
                                             " AND [iDevId]=" + pRuleParms.sActvtType +
                                             " AND [Duration]>=" + pRuleParms.iMinDuration +
                                             " AND " + sDateWndLt +
                                             " GROUP BY convert(varchar, [EndTime], 103)";
                            }

                            bSuccess = true;
                            break;
                        case "Interruptions":
                            // Summed per day from iNumOfActvt on actions or from ActvtCount on
                            // clusters, depending on the analysis type.
                            strDurSel = pRuleParms.iAnalysisTypeId == ACTION_ID
                                ? "CAST(SUM([iNumOfActvt]) AS FLOAT )"
                                : "CAST(SUM([ActvtCount]) AS FLOAT )";
                            modedDt = "convert(varchar, [EndTime], 103) AS dDt " +
                                      " , " + strDurSel + " AS iParam";
                            groupBySel = " WHERE [iCpId]=" + sCpId +
                                         " AND [iDevId]=" + pRuleParms.sActvtType +
                                         " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " +
                                         sDateWndLt +
                                         " GROUP BY convert(varchar, [EndTime], 103)";
                            bSuccess = true;
                            break;
                        case "Significant interruptions":
                            // `Count` should recover Restroom only and `Significant interruptions` Bathroom only
                            sQryTble = "[ActionTbl]";
                            // The value is the count minus one, so a day with one qualifying
                            // action scores 0 and a day with three scores 2.
                            strDurSel = "((CAST( COUNT(*)  AS FLOAT )) - 1)";
                            modedDt = "convert(varchar, [EndTime], 103) AS dDt " +
                                      " , " + strDurSel + " AS iParam";
                            groupBySel = " WHERE [iCpId]=" + sCpId +
                                         " AND [iDevId]=" + pRuleParms.sActvtType +
                                         " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " +
                                         sDateWndLt +
                                         " GROUP BY convert(varchar, [EndTime], 103)";
                            bSuccess = true;
                            break;
                        case "Start time":
                            // When the period does not cross midnight, the value is the earliest
                            // start of the day as a fractional hour, for example 07:45 giving 7 +
                            // 45/60 = 7.75.
                            if (int.Parse(pRuleParms.sStartTime.Substring(0, 2)) <= int.Parse(pRuleParms.sEndTime.Substring(0, 2)))
                            {
                                strDurSel = "MIN( CAST( DATEPART(hour,[StartTime] ) as FLOAT) + ( CAST( ( DATEPART(MINUTE,[StartTime] )/60.0 ) as FLOAT ) ) )";
                                modedDt = "convert(varchar, [StartTime], 103) AS dDt " + " , " + strDurSel +
                                          "  AS iParam";
                                groupBySel = " WHERE [iCpId]=" + sCpId +
                                             " AND [iDevId]=" + pRuleParms.sActvtType +
                                             " AND [Duration]>=" + pRuleParms.iMinDuration +
                                             " AND " + sDateWndLt +
                                             " GROUP BY convert(varchar, [StartTime], 103)";
                            }
                            else
                            {
                                // For a period such as 22:00:00 to 03:00:00, events before
                                // midnight count as an hour value credited to the next day, for
                                // example 22.5. Only days with no such event use their earliest
                                // after-midnight start plus 24, for example 01:15 giving 25.25.
                                // Late and early starts then stay ordered across midnight.
                                strDurSel =
                                    "24 + MIN( CAST( DATEPART(hour,[StartTime] ) as FLOAT) + ( CAST( ( DATEPART(MINUTE,[StartTime] )/60.0 ) as FLOAT ) ) )";
                                modedDt = "iParam";
                                // Both halves filter only by the 120-day window and explicit time
                                // ranges, not by sDateWndLt. Any HAVING bounds appended to this
                                // text attach to the final GROUP BY, which is the after-midnight
                                // half.
                                secDurSel =
                                    "(  SELECT convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) AS dDt " +
                                    " , MIN( CAST( DATEPART(hour,[StartTime] ) as FLOAT) + ( CAST( ( DATEPART(MINUTE,[StartTime] )/60.0 ) as FLOAT ) ) ) AS iParam " +
                                    " FROM " + sQryTble + " WHERE [iCpId]=" + sCpId +
                                    " AND [iDevId]=" + pRuleParms.sActvtType +
                                    " AND [Duration]>=" + pRuleParms.iMinDuration +
                                    " AND ( ( convert(varchar, [StartTime], 108) >='" + pRuleParms.sStartTime +"'" +
                                    " AND " +
                                    " convert(varchar, [StartTime], 108) <= '" + NIGHT_CROSS2 + "') ) AND " + strHistWnd + " " +
                                    " GROUP BY convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) " +
                                    // joint part
                                    " UNION " +
                                    " SELECT convert(varchar, [StartTime], 103) AS dDt " +
                                    " , 24 +  MIN( CAST( DATEPART(hour,[StartTime] ) as FLOAT) + ( CAST( ( DATEPART(MINUTE,[StartTime] )/60.0 ) as FLOAT ) ) ) AS iParam " +
                                    " FROM " + sQryTble +
                                    " WHERE convert(varchar, [StartTime], 103) NOT IN " +
                                    "   (" +
                                    "       SELECT convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) AS dDt " +
                                    "       FROM " + sQryTble + " WHERE [iCpId]=" + sCpId + " AND [iDevId]=" +
                                    pRuleParms.sActvtType + "      AND [Duration]>=" +
                                    pRuleParms.iMinDuration + " AND ( ( convert(varchar, [StartTime], 108) >='" + pRuleParms.sStartTime + "'" +
                                    " AND " +
                                    " convert(varchar, [StartTime], 108) <= '" + NIGHT_CROSS2 + "') ) AND " + strHistWnd + "" +
                                    "      GROUP BY convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) " +
                                    "  ) AND [iCpId]=" + sCpId + " AND [iDevId]=" +
                                    pRuleParms.sActvtType + " AND [Duration]>=" +
                                    pRuleParms.iMinDuration +
                                    " AND ( ( convert(varchar, [StartTime], 108) >= '" + NIGHT_CROSS1 + "'" +
                                    " AND " +
                                    " convert(varchar, [StartTime], 108) <='" + pRuleParms.sEndTime +
                                    "') ) AND " + strHistWnd + "" +
                                    "GROUP BY convert(varchar, [StartTime], 103)";

                                // The union becomes derivedtbl_Strt. The final query recognises
                                // that alias later to rebuild the table with the trimming bounds
                                // inside.
                                sQryTble = secDurSel + ")" + "AS derivedtbl_Strt";
                                groupBySel = "";
                            }

                            bSuccess = true;
                            break;
                        case "End time":
                            // The value is the latest end of the day as a fractional hour, for
                            // example 18:30 giving 18.5.
                            strDurSel =
                                "MAX( CAST( DATEPART(hour,[EndTime] ) as FLOAT) + ( CAST( ( DATEPART(MINUTE,[EndTime] )/60.0 ) as FLOAT ) ) )";
                            modedDt = "convert(varchar, [EndTime], 103) AS dDt " + "  , " + strDurSel +
                                      "  AS iParam";
                            groupBySel = " WHERE [iCpId]=" + sCpId +
                                         " AND [iDevId]=" + pRuleParms.sActvtType +
                                         " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " +
                                         sDateWndLt + " GROUP BY convert(varchar, [EndTime], 103)";
                            bSuccess = true;
                            break;
                        case "Count":
                        case "Expected":
                        case "Unexpected":
                            // The value is the number of qualifying events per day, dated by end
                            // time. The three rule names share this computation.
                            strDurSel = "CAST( COUNT(*) as FLOAT)";
                            modedDt = "convert(varchar, [EndTime], 103) AS dDt " + "  , " + strDurSel +
                                      "  AS iParam";
                            // The combined bathroom case reuses the same BathDuration derived
                            // table as the Duration rule, so it counts only combined clusters
                            // whose remaining bath time meets the minimum.
                            if (new PossibleFallCls().IsCombined(sCpId) && pRuleParms.sActvtType == BATHROOM_TYPE.ToString())
                            {
                                // Combine restroom+bathroom calcualtions - toilet service calculations
                                sQryTble = "( SELECT [iDevId] ,[StartTime] ,[EndTime] ,[Duration] AS CombinedDuration " +
                                           " ,[Duration] - ISNULL ( ( SELECT SUM([Duration]) FROM [ClusterTbl] AS SecQuery " +
                                           " WHERE SecQuery.[StartTime] > mainQuery.[StartTime] AND SecQuery.[StartTime] < mainQuery.[EndTime]" +
                                           " AND [iCpId]=" + sCpId +
                                           " AND [iDevId]=" + RESTROOM_TYPE.ToString() +
                                           " AND [Duration]>=" + GetMinDuration("TOILET_ROOM_SENSOR", sCpId) +
                                           " ) ,0 ) AS BathDuration" +
                                           " FROM [ClusterTbl] AS mainQuery WHERE [iCpId]=" + sCpId +
                                           " AND [iDevId]=" + COMBINED_ACTVT_BASE.ToString() +
                                           " AND [Duration]>" + GetMinDuration("BATHROOM_COMBINED", sCpId) +
                                           " ) AS warperQuery ";
                                groupBySel = " WHERE warperQuery.BathDuration >=" + pRuleParms.iMinDuration +
                                             " AND " + sDateWndLt +
                                             " GROUP BY convert(varchar, [EndTime], 103)";
                            }

                            else
                            {
                                //  <-everything else
                                groupBySel = " WHERE [iCpId]=" + sCpId +
                                             " AND [iDevId]=" + pRuleParms.sActvtType +
                                             " AND [Duration]>=" + pRuleParms.iMinDuration +
                                             " AND " + sDateWndLt +
                                             " GROUP BY convert(varchar, [EndTime], 103)";
                            }
                            bSuccess = true;
                            break;
                        case "Expected Signal":
                            // Counts ActionTbl rows for the device per day with no
                            // minimum-duration filter.
                            sQryTble = "[ActionTbl]";
                            strDurSel = "CAST( COUNT(*) as FLOAT)";
                            modedDt = "convert(varchar, [EndTime], 103) AS dDt " + "  , " + strDurSel +
                                      "  AS iParam";
                            groupBySel = " WHERE [iCpId]=" + sCpId +
                                         " AND [iDevId]=" + pRuleParms.sActvtType + " AND " +
                                         sDateWndLt +
                                         " GROUP BY convert(varchar, [EndTime], 103)";
                            bSuccess = true;
                            break;
                        case "Unexpected Signal":
                            // Computed the same way as Expected Signal: per-day ActionTbl counts
                            // for the device, with no duration filter.
                            sQryTble = "[ActionTbl]";
                            strDurSel = "CAST( COUNT(*) as FLOAT)";
                            modedDt = "convert(varchar, [EndTime], 103) AS dDt " + "  , " + strDurSel +
                                      "  AS iParam";
                            groupBySel = " WHERE [iCpId]=" + sCpId +
                                         " AND [iDevId]=" + pRuleParms.sActvtType + " AND " +
                                         sDateWndLt +
                                         " GROUP BY convert(varchar, [EndTime], 103)";
                            bSuccess = true;
                            break;
                        case "Mobility":
                            // Counts every action of the cp per start day, across all devices and
                            // with no duration filter.
                            sQryTble = "[ActionTbl]";
                            strDurSel = "CAST( COUNT([iActionId]) as FLOAT)";
                            modedDt = "convert(varchar, [StartTime], 103) AS dDt " + " , " + strDurSel +
                                      "  AS iParam";
                            groupBySel = " WHERE [iCpId]=" + sCpId + " AND " +
                                         sDateWndLt +
                                         " GROUP BY convert(varchar, [StartTime], 103)";
                            bSuccess = true;
                            break;
                    }

                    // Additional selection for case of start and end times on different days
                    if (bSuccess)
                    {
                        // Rebuilds the time-of-day filter with the same rule as before, and then
                        // the date window, for the day-count query below.
                        sDateWndLt = ((int.Parse(pRuleParms.sStartTime.Substring(0, 2)) >
                          int.Parse(pRuleParms.sEndTime.Substring(0, 2)))
                          // We take the hours that overlap the date change
                          ? 
                          "( ( convert(varchar, [EndTime], 108) >='" + NIGHT_CROSS1 +
                          "' AND convert(varchar, [EndTime], 108) <='" + pRuleParms.sEndTime +
                          "') OR ( ( DATEPART(hour,[StartTime]) > DATEPART(hour,[EndTime] ) ) ) )"

                          // Or take the hours that are in between the date change
                          : "( ( convert(varchar, [StartTime], 108) >='" + pRuleParms.sStartTime +
                           "' AND convert(varchar, [StartTime], 108) <='" + pRuleParms.sEndTime + "') OR ( " +
                           "convert(varchar, [EndTime], 108) >='" + pRuleParms.sStartTime +
                           "' AND convert(varchar, [EndTime], 108) <='" + pRuleParms.sEndTime +
                           "') OR ( DATEPART(DAY,[StartTime] )= DATEPART(DAY,[EndTime] )  AND '" +
                           pRuleParms.sStartTime + "' >= convert(varchar, [StartTime], 108) AND '" +
                           pRuleParms.sEndTime + "' <= convert(varchar, [EndTime], 108) )) ");
                        sDateWndLt = sDateWndLt + "AND " + strHistWnd;

                        int primaryCount;
                        // For Mobility the day count is the number of at-home days. Otherwise it
                        // counts distinct end dates with qualifying events. When sQryTble is a
                        // derived table (it does not start with "["), that count reads the
                        // analysis-type table instead.
                        if (pRuleParms.sRuleType.Trim() == "Mobility")
                            primaryCount = iDaysAtHome;
                        else
                            primaryCount = sqlDb.GetId(sQryTble.StartsWith("[") ? sQryTble : (pRuleParms.iAnalysisTypeId == ACTION_ID ? "[ActionTbl]" : "[ClusterTbl]"),
                            "COUNT(DISTINCT(convert(varchar, [EndTime], 103)))",
                            "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType +
                            " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " + sDateWndLt);
                        // The upper trim bound is the average plus 2.3 standard deviations of the
                        // top quarter of daily values. For example, top values 10, 12 and 14 have
                        // an average of 12 and a sample STDEV of 2, giving 12 + 4.6 = 16.6.
                        var topElems = sqlDb.GetItem("( SELECT TOP 25 PERCENT  " + modedDt + " FROM " +
                                        sQryTble + groupBySel + " ORDER BY iParam DESC )AS derivedtbl_1",
                            "AVG( iParam ) + ( STDEV(iParam) * " + POSB_ERR_RTIO.ToString(CultureInfo.InvariantCulture) + " )");
                        // The lower trim bound mirrors the upper one: the average minus 2.3
                        // standard deviations of the bottom quarter of daily values.
                        var lowElems = sqlDb.GetItem("( SELECT TOP 25 PERCENT " + modedDt + " FROM " +
                                        sQryTble + groupBySel + " ORDER BY iParam ASC )AS derivedtbl_1",
                            "AVG( iParam ) - ( STDEV(iParam) * " + POSB_ERR_RTIO.ToString(CultureInfo.InvariantCulture) + " )");
                        // An empty bound adds no condition, so missing statistics leave that side
                        // of the range open.
                        var sTrust = lowElems != ""
                            ? strDurSel + ">=" + lowElems
                            : "";
                        // Joins the two bounds with AND only when both exist, for example
                        // "expr>=3.2 AND expr<=16.6".
                        sTrust = sTrust +
                            (sTrust != "" && topElems != ""
                                ? " AND "
                                : "") + (topElems != ""
                                    ? strDurSel + "<=" + topElems
                                    : "");
                        // The HAVING keyword is added only when at least one bound exists, and the
                        // clause stays empty otherwise.
                        sTrust = (sTrust != "" ? " HAVING " : "") + sTrust;
                        // For the cross-midnight start time, the bounds are placed inside the
                        // union text before the derived table is closed. The next lines then clear
                        // them so they are not appended again outside.
                        sQryTble = sQryTble.Contains("AS derivedtbl_Strt") ? secDurSel + sTrust + ")AS derivedtbl_Strt" : sQryTble;
                        // The meal-walk derived table is not grouped outside, so the bounds must
                        // filter its iParam column with WHERE instead of HAVING.
                        sTrust = sQryTble.Contains("AS derivedtbl_MealWa") ? sTrust.Replace("HAVING", "WHERE") : sTrust;
                        sTrust = sQryTble.Contains("AS derivedtbl_Strt") ? "" : sTrust;
                        // Aggregates the trimmed daily values into the average, standard
                        // deviation, minimum and maximum. TOP 100 PERCENT is added only when
                        // selecting from a derived table.
                        sqlResults = sqlDb.SelectData("( SELECT " + (modedDt == "iParam" ? "TOP 100 PERCENT " : "") + modedDt + " FROM " + sQryTble +
                                        groupBySel + sTrust + ") AS derivedtbl_1",
                            "AVG( iParam ) as fAvg , STDEV(iParam) AS fStdv ," +
                            "MIN( iParam ) as fMin,MAX( iParam ) as fMax");
                        if (sqlResults != null)
                        {
                            if (sqlResults.Read())
                            {
                                // Each NULL maps to 0. STDEV is NULL for a single day, so one day
                                // of data gives a deviation of 0.
                                dAvg = sqlResults.IsDBNull(0) ? 0.0 : sqlResults.GetDouble(0);
                                dStdDev = sqlResults.IsDBNull(1) ? 0.0 : sqlResults.GetDouble(1);
                                minVal = sqlResults.IsDBNull(2) ? 0.0 : sqlResults.GetDouble(2);
                                maxVal = sqlResults.IsDBNull(3) ? 0.0 : sqlResults.GetDouble(3);
                            }

                            sqlResults.Close();
                        }

                        // The cp's sensitivity is divided by 10, so a stored 7 becomes 0.7. The
                        // division is done as double because the variable is declared double.
                        double iSensitivity = sqlDb.GetId("[CpUsrTbl]", "[iSnstvt]",
                            "[iCpId]=" + sCpId);
                        iSensitivity /= 10; // 10 is max - 1 is min
                        var pVariableSens =
                            XmlGetParm(XML_CNST_MRGN_ID);
                        // Each margin is the configured value times the sensitivity over 100. For
                        // example, 20 at sensitivity 0.7 gives 0.14, and a missing entry gives 0.
                        var dMarginConst = pVariableSens == "" ? 0.0 :
                            double.Parse(pVariableSens) * iSensitivity / 100;
                        pVariableSens =
                            XmlGetParm(XML_STD_SCR_MRGN_ID);
                        var dMarginStd = pVariableSens == "" ? 0.0 :
                            double.Parse(pVariableSens) * iSensitivity / 100;
                        pVariableSens =
                            XmlGetParm(XML_DY_CNT_MRGN_ID);
                        var dMarginCount = pVariableSens == "" ? 0.0 :
                            double.Parse(pVariableSens) * iSensitivity / 100;
                        // fix for case where there are 0 at home days for a "Mobility" alert
                        iDaysAtHome = (iDaysAtHome < primaryCount) ? primaryCount : iDaysAtHome;
                        // Validity is the fraction of at-home days that have data, for example 45
                        // of 90 giving 0.5. It is 0 only when both counts are 0.
                        var dValidity = (iDaysAtHome == 0) ? 0.0 : (double)primaryCount / iDaysAtHome;
                        // The margin always includes the heuristic margin times the constant
                        // margin. For example, H=10 and constant 0.14 give 1.4.
                        var dStdPrtVal = (pRuleParms.dHeuristicMargin * dMarginConst);
                        // The deviation part shrinks as the spread grows relative to the average,
                        // and it is skipped when the average is below the deviation. For example,
                        // H=10, std margin 0.2, average 20 and deviation 5 give 10*0.2*(1-0.25) =
                        // 1.5.
                        dStdPrtVal += dAvg < dStdDev
                            ? 0.0
                            : (pRuleParms.dHeuristicMargin * dMarginStd *
                               (1 - (dAvg == 0.0
                                   ? 0.0
                                   : dStdDev / dAvg)));
                        // Less complete data raises the margin. For example, H=10, count margin
                        // 0.1 and validity 0.5 add 0.5, giving a total of 3.4 in this example.
                        dStdPrtVal += (pRuleParms.dHeuristicMargin * dMarginCount *
                            (1 - dValidity));
                        // The low threshold is one deviation plus the margin, for example 5 + 3.4
                        // = 8.4.
                        var dTh = dStdDev + dStdPrtVal;
                        // The mid threshold is 1.5 deviations plus the margin, floored at 0.7
                        // times the heuristic margin. For example, 10.9 stays because it exceeds
                        // 7.
                        var dMid = dStdDev * 1.5 + dStdPrtVal;
                        dMid = dMid < pRuleParms.dHeuristicMargin * 0.7
                            ? pRuleParms.dHeuristicMargin * 0.7
                            : dMid;
                        // The high threshold is two deviations plus the margin, floored at the
                        // heuristic margin itself. For example, 13.4 stays because it exceeds 10.
                        var dHigh = dStdDev * 2 + dStdPrtVal;
                        dHigh = dHigh < pRuleParms.dHeuristicMargin
                            ? pRuleParms.dHeuristicMargin
                            : dHigh;
                        // Invariant culture keeps "." as the decimal separator in the concatenated
                        // SQL values, whatever the process culture.
                        sqlDb.Insert("[ActvtLogicThresholdTbl]",
                            "[iCpId] ,[iReportSetId] ,[dProbability] ,[dAverage],[dStdv],[dMin],[dMax],[ThresholdLow],[ThresholdMid],[ThresholdHigh]",
                            "" + sCpId + "," + pRuleParms.iRuleId + "," + dValidity.ToString(CultureInfo.InvariantCulture) +
                            "," + dAvg.ToString(CultureInfo.InvariantCulture) + "," + dStdDev.ToString(CultureInfo.InvariantCulture) +
                            "," + minVal.ToString(CultureInfo.InvariantCulture) + "," + maxVal.ToString(CultureInfo.InvariantCulture) +
                            "," + dTh.ToString(CultureInfo.InvariantCulture) + "," + dMid.ToString(CultureInfo.InvariantCulture) +
                            "," + dHigh.ToString(CultureInfo.InvariantCulture) + "");
                    }
                }
                // The normal path closes the connection here, even when the monitoring-day check
                // skipped all the work.
                if (sqlDb != null)
                {
                    sqlDb.DbClose();
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the cp, rule and day count, and it is not rethrown.
                // Update then carries on with the next rule.
                logger.Error(ex, "",
                    $"* cp:{sCpId}, rule:{pRuleParms.iRuleId}, days:{iMonitoringDays}");
                if (sqlResults != null)
                {
                    sqlResults.Close();
                }

                if (sqlDb != null)
                {
                    sqlDb.DbClose();
                }
            }
        }
        #endregion

        #region Public

        /// <summary>
        /// Update a threshold for every caviat from aggregated values
        /// </summary>
        /// <param name="sCpInRange">The s cp in range.</param>
        public void Update(ref string[] sCpInRange)
        {
            // The array must be non-empty, because indexing [0] on an empty array throws before
            // any cp is processed.
            logger.Info($"Update ActvtLogicTh sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length-1]}", true, MethodPhase.StartMethod);

            // Progress is logged every tenth of the array. For example, 50 ids give a bucket of 5
            // and log 0% to 90% at counters 0, 5 and so on up to 45. With fewer than 10 ids the
            // bucket is 0 and no progress lines are written.
            var iBuckCount = sCpInRange.Count() / 10;
            var iCounter = 0;
            foreach (var sCpId in sCpInRange)
            {
                // Rules are fetched once per cp. A bad id or a failed query yields an empty or
                // partial list, and that cp is then skipped quietly.
                var lReports = GetReportRules(sCpId);
                if (iBuckCount > 0 && iCounter % iBuckCount == 0)
                {
                    logger.Info("", "Update() ActvtLogicTh " + ((iCounter * 10) / iBuckCount).ToString()  + "% percents done");
                }

                // Monitoring days are read once per cp and shared by all its rules. SaveThresholds
                // writes nothing for a cp with 30 or fewer.
                var iMonitoringDays = new UserPrsnceCls().GetMonitoringDays(sCpId);
                // looping with all report rules for this sCpId
                foreach (var pRuleParms in lReports)
                {
                    // Each rule is processed on its own, and SaveThresholds catches its own
                    // errors, so one failing rule does not stop the others.
                    SaveThresholds(sCpId, pRuleParms, iMonitoringDays);
                }

                // Counted after the cp's work is done, so the percentage logged for a cp reflects
                // the ids completed before it.
                iCounter++;
            }

            logger.Info($"Update ActvtLogicTh sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.EndMethod);
        }
        #endregion
    }
}
