/*
 * Builds a scored daily alert report for one control panel from sensor activity tables.
 * GetAlertInfo first calls GetReportRules, which asks GetAtHome for an hour-by-hour at-home list
 * built from door events and keeps only the rules that list, or the rule's type, allows. GetInfo
 * then walks those rules in group order. For each rule it composes and runs one SQL query and
 * grades the result against a stored probability, average and threshold row. Text entries and
 * severity are collected in an ActvtInfReport. All queries go through the three data managers
 * resolved from IocManager, and every failure is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ADLResources;
using PostSharp.Aspects;
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Helpers;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.Notifications.AlertMessageConsumer
{
    internal class AlertInfoCls
    {
        #region Constants
        /// <summary>
        /// Number of valid alerts that earns the full count score of 10; fewer alerts are scaled
        /// linearly, so 2 alerts give 2 / 5 * 10 = 4.
        /// </summary>
        private const double REF_CNT = 5d;
        /// <summary>
        /// The four WGT_ weights sum to 1.0, so dTtlGrade is a weighted mean of the count score,
        /// average grade, max value level and max rule grade.
        /// </summary>
        private const double WGT_CNT = 0.2;
        private const double WGT_AVG = 0.0;
        private const double WGT_MAX = 0.5;
        private const double WGT_VAL = 0.3;

        /// <summary>
        /// An "Unexpected" rule fires only when the stored probability of the activity is below
        /// this value and some activity was still measured.
        /// </summary>
        private const double TH_LW_PROBLT = 0.07;
        /// <summary>
        /// An "Expected" rule fires only when the stored probability is above this value and the
        /// measured count is zero.
        /// </summary>
        private const double TH_HGH_PROBLT = 0.93;
        /// <summary>
        /// Share of the hours in a rule's window that must be marked at home for IsRuleValid to
        /// accept the rule, so 3 of 4 hours for an 08-12 window.
        /// </summary>
        private const double AT_HM_VLD_TH = 0.75;
        /// <summary>
        /// Rules whose iAnalysisTypeId equals this value query [ActionTbl]; all other analysis
        /// types query [ClusterTbl].
        /// </summary>
        private const int ACTION_ID = 2;
        private const int DOOR_DV_TYPE = 2;
        /// <summary>
        /// An interval between two door events counts as at home only when it holds more than this
        /// many non-door events, that is 3 or more.
        /// </summary>
        private const int AT_HM_TH_VAL = 2;
        /// <summary>
        /// Bounds of one day in the hh:mm:ss form of SQL Server style 108, used to split windows
        /// that cross midnight.
        /// </summary>
        private const string NIGHT_CROSS1 = "00:00:00";
        private const string NIGHT_CROSS2 = "23:59:59";
        /// <summary>
        /// Value level stored for a "ko" result (VAL_LVL_MX) and for a "warn" result (VAL_LVL_MID);
        /// "ok" scores 0.
        /// </summary>
        private const int VAL_LVL_MX = 10;
        private const int VAL_LVL_MID = 8;
        /// <summary>
        /// dTtlGrade must be strictly above these to reach LVL_HIGH, LVL_MED or LVL_LOW; anything
        /// else is LVL_VERY_LOW.
        /// </summary>
        private const double SVRT_HIGH = 9.0;
        private const double SVRT_MID = 8.0;
        private const double SVRT_LOW = 5.0;
        /// <summary>
        /// When a rule window ends at or before this hour, the date filter is applied to [EndTime];
        /// later windows filter on [StartTime].
        /// </summary>
        private const int HOUR_12 = 12;
        /// <summary>
        /// Minimum stored probability for a graded rule: iRuleThType 2 uses TH_MIN_PROBLT_HIGH
        /// (0.5), every other type uses TH_MIN_PROBLT_LOW (0.7).
        /// </summary>
        private const double TH_MIN_PROBLT_LOW = 0.7;
        private const double TH_MIN_PROBLT_HIGH = 0.5;
        /// <summary>
        /// Activity device ids compared as strings against sActvtType; COMBINED_ACTVT_BASE is the
        /// device id of combined bathroom rows in [ClusterTbl].
        /// </summary>
        private const int FRIDGE_TYPE = 1;
        private const int RESTROOM_TYPE = 4;
        private const int BATHROOM_TYPE = 5;
        private const int COMBINED_ACTVT_BASE = 20;
        #endregion

        /// <summary>
        /// Resolved once per instance when the object is constructed; every query in this class
        /// goes through these three managers.
        /// </summary>
        private readonly IDevicesDataManagerAdl _devicesDataManager = IocManager.Instance.Resolve<IDevicesDataManagerAdl>();
        private readonly IADLUserDataAccess _userDataAccess = IocManager.Instance.Resolve<IADLUserDataAccess>();
        private readonly IAlertHadlerDataManagerAdl _alertHadlerDataManager = IocManager.Instance.Resolve<IAlertHadlerDataManagerAdl>();

        protected static readonly Logger logger = new Logger(typeof(AlertInfoCls), WeRLogicalUnit.WeR);

        #region Private Methods

        /// <summary>
        /// Throws a FormatException when sCpId is not numeric, which callers leave to their own try
        /// blocks.
        /// </summary>
        private bool IsCombined(string sCpId)
        {
            return _devicesDataManager.PanelHasCombinedBathRoom(int.Parse(sCpId));
        }

        /// <summary>
        /// Returns the minimum duration configured for a device type as a string for SQL
        /// composition; a failed lookup is logged and yields "0".
        /// </summary>
        private string GetMinDuration(string sXmlDevStr, string sCpId)
        {
            int iDev = 0;
            try
            {
                iDev = _devicesDataManager.GetMinDurationForActivityDevType(int.Parse(sCpId), sXmlDevStr);
            }
            catch (Exception e)
            {
                logger.Error(e, "GetMinDuration");
            }
            return iDev.ToString();
        }

        /// <summary>
        /// Returns a report even on failure: any exception is logged and the partly filled report
        /// is returned. pRuleParmsList must be ordered by iGroupId, because a group is closed only
        /// when the id changes. Each closed group that holds at least one firing rule is appended
        /// to ReportGroups and formatted into sAlrtInf. The severity summary is computed at the end
        /// from counters gathered across all groups.
        /// </summary>
        private ActvtInfReport GetInfo(int iCpId, string sDate, ref List<ActvtReportRules> pRuleParmsList)
        {
            ActvtInfReport report = new ActvtInfReport();
            report.ReportGroups = new List<ActvtInfGroup>();
            ActvtInfGroup pgrp = null;

            try
            {
                string sCpId = iCpId.ToString();
                // Later compared with dTtlGrade; the report stays valid only when the total grade
                // reaches this value.
                report.SensitiveEventCount = _userDataAccess.GetPanelUserSensitivity(iCpId);

                // Starts at 0, so the first rule always opens a new group, and a change away from
                // group 0 never closes a group.
                int iGrpId = 0;
                foreach (ActvtReportRules pRuleParms in pRuleParmsList)
                {
                    if (pRuleParms.iGroupId != iGrpId)
                    {
                        if (iGrpId > 0)
                        {
                            // Works as a sticky OR: once any closed group is valid, report.bValid
                            // stays true until the final grade check replaces it.
                            report.bValid = !report.bValid ? pgrp.bValid : report.bValid;
                            if (pgrp.bValid)
                            {
                                report.ReportGroups.Add(pgrp);
                                // The loop index is passed as the 1-based position of the group
                                // among valid groups, not as the rule's own group id.
                                for (int i = 0; i < pgrp.pInfGroup.Count; i++)
                                {
                                    if (!string.IsNullOrEmpty(pgrp.pInfGroup[i].sReportRuleInf))
                                    {
                                        report.sAlrtInf += FormatAlertString(pgrp.pInfGroup[i], report.ReportGroups.Count);
                                    }

                                    // For a group flagged as having no data where data was
                                    // expected, only its first entry is formatted, then the flag
                                    // is cleared and the rest of the group is skipped.
                                    if (pgrp.bUnExpctdNoData)
                                    {
                                        pgrp.bUnExpctdNoData = false;
                                        break;
                                    }
                                }
                            }
                        }
                        // A fresh group starts empty and unflagged; following rules with the same
                        // iGroupId add to it.
                        pgrp = new ActvtInfGroup();
                        pgrp.pInfGroup = new List<ActvtAlrtInf>();
                    }

                    iGrpId = pRuleParms.iGroupId;
                    // Builds the time-window filter by comparing zero-padded hh:mm:ss strings,
                    // which sort in time order. When the start hour is later than the end hour,
                    // for example 22:00:00-06:00:00, the window crosses midnight. In that case it
                    // matches rows ending between 00:00:00 and the end time, or rows whose start
                    // hour is after their end hour. Otherwise it matches rows that start or end
                    // inside the window or span it. A style-103 date filter against sDate is then
                    // appended.
                    string sCondition = (int.Parse(pRuleParms.sStartTime.Substring(0, 2)) > int.Parse(pRuleParms.sEndTime.Substring(0, 2))
                                        ? "( ( convert(varchar, [EndTime], 108) >='" + NIGHT_CROSS1 + "' AND convert(varchar, [EndTime], 108) <='" + pRuleParms.sEndTime + "') OR ( ( DATEPART(hour,[StartTime]) > DATEPART(hour,[EndTime] ) ) ) )"
                                        : "( ( convert(varchar, [StartTime], 108) >='" + pRuleParms.sStartTime + "' AND convert(varchar, [StartTime], 108) <='" + pRuleParms.sEndTime + "') OR ( convert(varchar, [EndTime], 108) >='" + pRuleParms.sStartTime + "' AND convert(varchar, [EndTime], 108) <='" + pRuleParms.sEndTime + "') OR ( DATEPART(DAY,[StartTime] )= DATEPART(DAY,[EndTime] )  AND '" + pRuleParms.sStartTime + "' >= convert(varchar, [StartTime], 108) AND '" + pRuleParms.sEndTime + "' <= convert(varchar, [EndTime], 108) OR ( DATEPART(DAY,[StartTime] ) != DATEPART(DAY,[EndTime] )  AND '" + pRuleParms.sEndTime + "' <= convert(varchar, [EndTime], 108) ) ) ) ")
                                        + (int.Parse(pRuleParms.sEndTime.Substring(0, 2)) <= HOUR_12
                                            ? "AND convert(varchar, [EndTime], 103)='" + sDate + "'"
                                            : "AND convert(varchar, [StartTime], 103)='" + sDate + "'");

                    // Default source table. Several rule types below replace it with [ActionTbl]
                    // or with a derived table.
                    string sRuleTbl = (pRuleParms.iAnalysisTypeId == ACTION_ID ? "[ActionTbl]" : "[ClusterTbl]");
                    string sField = string.Empty;
                    string sTailer = string.Empty;
                    bool bValidResult = false;
                    bool bUnExpctdNoData = false;
                    bool bValidRule = false;
                    switch (pRuleParms.sRuleType.Trim())
                    {
                        // Each case sets the selected expression (sField), the source (sRuleTbl)
                        // and the WHERE text (sTailer). An empty sTailer means the whole filter
                        // lives inside a derived table.
                        case "Duration":
                            if (pRuleParms.sActvtType == FRIDGE_TYPE.ToString())
                            {
                                sField = "iParam";
                                // Derived table of per-day values. It holds days whose summed
                                // device duration reaches the minimum, united with days whose sum
                                // is positive but below the minimum, where a device-7 row in
                                // [ActionTbl] of at least the minimum supplies its longest
                                // duration instead. Only the first row's first column is read
                                // later.
                                sRuleTbl = "(" +
                                           " SELECT convert(varchar, [StartTime], 103) AS dDt " +
                                           " , SUM([Duration]) AS iParam " +
                                           " FROM " + sRuleTbl + " WHERE [iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND "
                                           + sCondition + " GROUP BY convert(varchar, [StartTime], 103) HAVING SUM([Duration]) >=" + pRuleParms.iMinDuration
                                           + " UNION " +
                                           " SELECT convert(varchar, [StartTime], 103) AS dDt " +
                                           " , MAX([Duration]) AS iParam " +
                                           " FROM [ActionTbl] WHERE convert(varchar, [StartTime], 103) IN " +
                                           "  (" +
                                           "      SELECT convert(varchar, [StartTime], 103) AS dDt " +
                                           "      FROM " + sRuleTbl + "" +
                                           "     WHERE [iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + "" +
                                           "     AND " + sCondition +
                                           "     GROUP BY convert(varchar, [StartTime], 103)" +
                                           "     HAVING SUM([Duration]) >= 1 AND SUM([Duration]) <" + pRuleParms.iMinDuration +
                                           " ) AND [iCpId]=" + sCpId + " AND [iDevId]=7 AND " + sCondition +
                                           " GROUP BY convert(varchar, [StartTime], 103) HAVING MAX([Duration]) >=" + pRuleParms.iMinDuration
                                           + ")AS derivedtbl_MealWa";
                                sTailer = "";
                            }
                            else
                            {
                                if (IsCombined(sCpId) && pRuleParms.sActvtType == BATHROOM_TYPE.ToString())
                                {
                                    // Bathroom time on panels with a combined bathroom is derived
                                    // instead of read directly.
                                    sField = "CAST(SUM(warperQuery.BathDuration) AS FLOAT )";
                                    // For each combined row longer than the BATHROOM_COMBINED
                                    // minimum, BathDuration is its duration minus the summed
                                    // restroom cluster durations that start inside it. ISNULL
                                    // gives 0 when none start inside. A 30-minute combined row
                                    // with restroom clusters of 5 and 4 inside yields 21.
                                    sRuleTbl = "(" +
                                               "     SELECT [iDevId]" +
                                               "          ,[StartTime]" +
                                               "          ,[EndTime]" +
                                               "          ,[Duration]  AS CombinedDuration" +
                                               "          ,[Duration] -" +
                                               "          ISNULL" +
                                               "          (" +
                                               "                (" +
                                               "                     SELECT SUM([Duration])" +
                                               "                     FROM [ClusterTbl] AS SecQuery" +
                                               "                     WHERE SecQuery.[StartTime] > mainQuery.[StartTime] AND" +
                                               "                     SecQuery.[StartTime] < mainQuery.[EndTime] AND [iCpId]=" + sCpId + " AND" +
                                               "                     [iDevId]=" + RESTROOM_TYPE + " AND [Duration]>=" + GetMinDuration("TOILET_ROOM_SENSOR", sCpId) +
                                               "                )" +
                                               "             ,0 )" +
                                               "             AS  BathDuration" +
                                               "      FROM [ClusterTbl] AS mainQuery" +
                                               "      WHERE [iCpId]=" + sCpId + " AND  [iDevId]=" + COMBINED_ACTVT_BASE + " AND [Duration]>" + GetMinDuration("BATHROOM_COMBINED", sCpId) +
                                               " ) AS warperQuery ";
                                    // The outer filter keeps combined rows whose derived bathroom
                                    // time reaches the rule's minimum and whose times fall in the
                                    // rule window.
                                    sTailer = "warperQuery.BathDuration >=" + pRuleParms.iMinDuration + " AND " + sCondition;
                                }
                                else
                                {
                                    sField = "CAST(SUM([Duration]) AS FLOAT )";
                                    sTailer = "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " + sCondition + "";
                                }
                            }
                            bValidResult = true;
                            break;

                        case "Start time":
                            // Cross-midnight windows need the earliest start across two calendar
                            // days, so a plain MIN over the shared condition is not used.
                            if (int.Parse(pRuleParms.sStartTime.Substring(0, 2)) > int.Parse(pRuleParms.sEndTime.Substring(0, 2)))
                            {
                                sField = "iParam";
                                // The first branch takes starts from the window start up to
                                // 23:59:59, or rows crossing midnight, and keys them by the next
                                // day's date. The second branch, for days absent from the first,
                                // takes starts from 00:00:00 to the window end and adds 24. A
                                // start at 01:15 becomes 25.25, which ranks after 23:30 (23.5).
                                sRuleTbl =
                                    "(" +
                                    " SELECT convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) AS dDt  , MIN( CAST( DATEPART(hour,[StartTime] ) as FLOAT)" +
                                    " + ( CAST( ( DATEPART(MINUTE,[StartTime] )/60.0 ) as FLOAT ) ) ) AS iParam " +
                                    " FROM " + sRuleTbl +
                                    " WHERE [iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType +
                                    " AND [Duration]>=" + pRuleParms.iMinDuration +
                                    " AND ( ( convert(varchar, [StartTime], 108) >='" + pRuleParms.sStartTime + "' AND " +
                                    " convert(varchar, [StartTime], 108) <= '" + NIGHT_CROSS2 + "') OR ( convert(varchar, [StartTime], 108) >  convert(varchar, [EndTime], 108) ))" +
                                    " AND  convert(varchar, [EndTime], 103)='" + sDate +
                                    "' GROUP BY convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) " +
                                    " UNION " +
                                    " SELECT convert(varchar, [StartTime], 103) AS dDt  , 24 +  MIN( CAST( DATEPART(hour,[StartTime] ) as FLOAT)" +
                                    " + ( CAST( ( DATEPART(MINUTE,[StartTime] )/60.0 ) as FLOAT ) ) ) AS iParam " +
                                    " FROM " + sRuleTbl + " WHERE convert(varchar, [StartTime], 103) NOT IN " +
                                    "  (" +
                                    "      SELECT convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) AS dDt " +
                                    "      FROM " + sRuleTbl +
                                    "     WHERE [iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType +
                                    "     AND [Duration]>=" + pRuleParms.iMinDuration +
                                    "     AND ( ( convert(varchar, [StartTime], 108) >='" + pRuleParms.sStartTime + "' AND " +
                                    " convert(varchar, [StartTime], 108) <= '" + NIGHT_CROSS2 + "') OR " +
                                    "     ( convert(varchar, [StartTime], 108) >  convert(varchar, [EndTime], 108) ) ) AND " +
                                    "      convert(varchar, [EndTime], 103)='" + sDate +
                                    "'      GROUP BY convert(varchar, DATEADD( DAY , 1 , [StartTime] ), 103) " +
                                    "  ) AND [iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType +
                                    " AND [Duration]>=" + pRuleParms.iMinDuration +
                                    " AND ( ( convert(varchar, [StartTime], 108) >= '" + NIGHT_CROSS1 + "' " +
                                    "AND convert(varchar, [StartTime], 108) <='" + pRuleParms.sEndTime + "') ) " +
                                    " AND convert(varchar, [EndTime], 103)='" + sDate +
                                    "' GROUP BY convert(varchar, [StartTime], 103)" +
                                    ")AS derivedtbl_Strt";
                                sTailer = "";
                            }
                            else
                            {
                                // Earliest start as decimal hours: 07:30 gives 7.5.
                                sField = "MIN( CAST( DATEPART(hour,[StartTime] ) as FLOAT) + ( CAST( ( DATEPART(MINUTE,[StartTime] )/60.0 ) as FLOAT ) ) )";
                                sTailer = "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " + sCondition + "";
                            }
                            bValidResult = true;
                            break;

                        case "End time":
                            // Latest end as decimal hours: 21:45 gives 21.75.
                            sField = "MAX( CAST( DATEPART(hour,[EndTime] ) as FLOAT) + ( CAST( ( DATEPART(MINUTE,[EndTime] )/60.0 ) as FLOAT ) ) )";
                            sTailer = "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " + sCondition;
                            bValidResult = true;
                            break;

                        // These three rule types all count matching rows; they differ only in how
                        // the count is graded below.
                        case "Expected":
                        case "Unexpected":
                        case "Count":
                            sField = "COUNT(*)";
                            // The combined bathroom case counts derived bathroom rows instead of
                            // raw device rows.
                            if (IsCombined(sCpId) && pRuleParms.sActvtType == BATHROOM_TYPE.ToString())
                            {
                                sRuleTbl = "(" +
                                           "     SELECT [iDevId]" +
                                           "          ,[StartTime]" +
                                           "          ,[EndTime]" +
                                           "          ,[Duration]  AS CombinedDuration" +
                                           "          ,[Duration] -" +
                                           "          ISNULL" +
                                           "          (" +
                                           "                (" +
                                           "                     SELECT SUM([Duration])" +
                                           "                     FROM [ClusterTbl] AS SecQuery" +
                                           "                     WHERE SecQuery.[StartTime] > mainQuery.[StartTime] AND" +
                                           "                     SecQuery.[StartTime] < mainQuery.[EndTime] AND [iCpId]=" + sCpId + " AND" +
                                           "                     [iDevId]=" + RESTROOM_TYPE + " AND [Duration]>=" + GetMinDuration("TOILET_ROOM_SENSOR", sCpId) +
                                           "                )" +
                                           "             ,0 )" +
                                           "             AS  BathDuration" +
                                           "      FROM [ClusterTbl] AS mainQuery" +
                                           "      WHERE [iCpId]=" + sCpId + " AND  [iDevId]=" + COMBINED_ACTVT_BASE + " AND [Duration]>" + GetMinDuration("BATHROOM_COMBINED", sCpId) +
                                           " ) AS warperQuery ";
                                sTailer = "warperQuery.BathDuration >=" + pRuleParms.iMinDuration + " AND " + sCondition;
                            }
                            else
                                sTailer = "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " + sCondition;
                            bValidResult = true;
                            break;

                        case "Interruptions":
                            // Action rows carry their activity count in [iNumOfActvt], cluster
                            // rows in [ActvtCount].
                            sField = (pRuleParms.iAnalysisTypeId == ACTION_ID ? "CAST(SUM([iNumOfActvt]) AS FLOAT )" : "CAST(SUM([ActvtCount]) AS FLOAT )");
                            sTailer = "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " + sCondition;
                            bValidResult = true;
                            break;

                        case "Significant interruptions":
                            sRuleTbl = "[ActionTbl]";
                            // Number of matching actions minus one, so 4 actions give 3. No
                            // actions give -1, which later becomes "0".
                            sField = "((CAST( COUNT(*)  AS FLOAT )) - 1)";
                            sTailer = "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND [Duration]>=" + pRuleParms.iMinDuration + " AND " + sCondition;
                            bValidResult = true;
                            break;

                        case "Expected Signal default config":
                        case "Expected Signal":
                        case "Unexpected Signal":
                            // Signal rules always count [ActionTbl] rows and apply no
                            // minimum-duration filter.
                            sRuleTbl = "[ActionTbl]";
                            sField = "COUNT(*)";
                            sTailer = "[iCpId]=" + sCpId + " AND [iDevId]=" + pRuleParms.sActvtType + " AND " + sCondition;
                            bValidResult = true;
                            break;

                        case "Mobility":
                            // Counts every action of the panel inside the window, regardless of
                            // device.
                            sRuleTbl = "[ActionTbl]";
                            sField = "COUNT([iActionId])";
                            sTailer = "[iCpId]=" + sCpId + " AND " + sCondition;
                            bValidResult = true;
                            break;

                        // An unrecognised rule type runs no query and adds no entry to the group.
                        default:
                            break;
                    }

                    if (bValidResult)
                    {
                        ActvtAlrtInf rrI = new ActvtAlrtInf();
                        StringBuilder sqlBld = new StringBuilder();
                        // Composes SELECT field FROM source, adding WHERE only when a filter was
                        // set.
                        sqlBld.Append(string.Format(" SELECT {0} ", sField));
                        sqlBld.Append(string.Format(" FROM {0} ", sRuleTbl));
                        if (!string.IsNullOrEmpty(sTailer))
                            sqlBld.Append(string.Format(" WHERE {0} ", sTailer));
                        DataTable pDataTable = _alertHadlerDataManager.GetDataTableForSelect(sqlBld.ToString());
                        // Only the first cell of the first row is used. A NULL aggregate comes
                        // back as DBNull, whose string form is empty.
                        string sValue = pDataTable.Rows.Count > 0 && pDataTable.Rows[0][0] != null ? pDataTable.Rows[0][0].ToString() : string.Empty;

                        rrI.sReportRuleVal = sValue;
                        rrI.sReportRuleDt = sDate;
                        rrI.sReportRuleLbl = pRuleParms.sRuleLbl.Trim();
                        rrI.sReportPriodLbl = pRuleParms.sRulePriodLbl.Trim();
                        rrI.iReportRuleId = pRuleParms.iRuleId;
                        // Empty results and the -1 of "Significant interruptions" are both
                        // normalised to "0" before grading.
                        rrI.sReportRuleVal = rrI.sReportRuleVal == "" || rrI.sReportRuleVal == "-1" ? "0" : rrI.sReportRuleVal;
                        // Displayed period, for example "08:00:00-12:00:00".
                        rrI.sReportPriodHrs = pRuleParms.sStartTime + "-" + pRuleParms.sEndTime;
                        rrI.iReportRuleGrd = pRuleParms.iGrade;
                        rrI.sReportActvtLbl = pRuleParms.sActvtLblType;

                        StringBuilder pThSqlBld = new StringBuilder();
                        // Per-rule statistics for this panel: a probability, an average and three
                        // thresholds keyed by the rule id.
                        pThSqlBld.Append(string.Format("SELECT [dProbability],[dAverage],[ThresholdLow],[ThresholdMid],[ThresholdHigh] "));
                        pThSqlBld.Append(string.Format(" FROM [ActvtLogicThresholdTbl] "));
                        string sTailerCond = string.Format("[iCpId]={0} AND [iReportSetId]={1} ", sCpId, pRuleParms.iRuleId);
                        pThSqlBld.Append(string.Format(" WHERE {0} ", sTailerCond));
                        // With no threshold row, sReportRuleInf stays unset and the rule adds
                        // nothing. With several rows, the last one processed decides the entry.
                        foreach (DataRow dr in _alertHadlerDataManager.GetDataTableForSelect(pThSqlBld.ToString()).Rows)
                        {
                            // dVal4Cmp is the stored probability and dVal4AvrgCmp the stored
                            // average.
                            double dVal4Cmp = double.Parse(dr[0].ToString());
                            double dVal4AvrgCmp = double.Parse(dr[1].ToString());
                            double.Parse(dr[2].ToString());
                            // The ThresholdMid column serves as the inner band (dThLow) and
                            // ThresholdHigh as the outer band (dThHigh).
                            double dThLow = double.Parse(dr[3].ToString());
                            double dThHigh = double.Parse(dr[4].ToString());

                            switch (pRuleParms.sRuleType.Trim())
                            {
                                case "Unexpected Signal":
                                case "Unexpected":
                                    // Fires when activity that is rarely seen did happen. A
                                    // probability of 0.05 is shown as "5.00%".
                                    if (dVal4Cmp < TH_LW_PROBLT && rrI.sReportRuleVal != "0")
                                    {
                                        rrI.sReportRuleInf = pRuleParms.sRuleTxtNoActvt.ToADLStr();
                                        rrI.sReportRuleInf = rrI.sReportRuleInf.ToADLStr((dVal4Cmp * 100).ToString("0.00") + "%");
                                        // Sets the maximum value level outright, since VAL_LVL_MX
                                        // is the highest level.
                                        report.dMaxValGrd = VAL_LVL_MX;
                                        bValidRule = true;
                                        rrI.Server = "ko";
                                    }
                                    break;
                                case "Expected Signal default config":
                                case "Expected Signal":
                                case "Expected":
                                    // Fires when activity that is almost always seen is missing.
                                    // The shown percentage is the chance of absence: 0.96 gives
                                    // "4.0%".
                                    if (dVal4Cmp > TH_HGH_PROBLT && rrI.sReportRuleVal == "0")
                                    {
                                        rrI.sReportRuleInf = pRuleParms.sRuleTxtNoActvt.ToADLStr();
                                        rrI.sReportRuleInf = rrI.sReportRuleInf.ToADLStr(((1 - dVal4Cmp) * 100).ToString("0.0") + "%");
                                        report.dMaxValGrd = VAL_LVL_MX;
                                        bValidRule = true;
                                        // Marks the group as lacking expected data, which limits
                                        // the group's formatted output to its first entry.
                                        bUnExpctdNoData = true;
                                        rrI.Server = "ko";
                                    }
                                    break;
                                default:
                                    // Graded rules are judged only when the stored probability is
                                    // high enough for the threshold type. Type 2 needs more than
                                    // 0.5, the others more than 0.7.
                                    if ((pRuleParms.iRuleThType == 2 ? dVal4Cmp > TH_MIN_PROBLT_HIGH : dVal4Cmp > TH_MIN_PROBLT_LOW))
                                    {
                                        switch (pRuleParms.iRuleThType)
                                        {
                                            // Type 1 judges the low side only. With average 10,
                                            // ThresholdMid 2 and ThresholdHigh 5: a value of 0 is
                                            // no activity (ko), 4 is below 5 (very low, ko), 7 is
                                            // below 8 (low, warn), and 9 is normal (ok).
                                            case 1:
                                                rrI.sReportRuleInf =
                                                    double.Parse(rrI.sReportRuleVal) == 0
                                                        ? pRuleParms.sRuleTxtNoActvt.ToADLStr()
                                                        : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThHigh)
                                                            ? pRuleParms.sRuleTxtVryLow.ToADLStr()
                                                            : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThLow)
                                                                ? pRuleParms.sRuleTxtLow.ToADLStr()
                                                                : pRuleParms.sRuleTxtNormal.ToADLStr();
                                                rrI.Server =
                                                    double.Parse(rrI.sReportRuleVal) == 0
                                                        ? "ko"
                                                        : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThHigh)
                                                            ? "ko"
                                                            : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThLow)
                                                                ? "warn"
                                                                : "ok";
                                                break;
                                            // Type 2 judges the high side only. With average 10,
                                            // ThresholdMid 2 and ThresholdHigh 5: 16 is above 15
                                            // (very high, ko), 13 is above 12 (high, warn), and 11
                                            // is normal (ok).
                                            case 2:
                                                rrI.sReportRuleInf =
                                                    double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThHigh)
                                                        ? pRuleParms.sRuleTxtVryHigh.ToADLStr()
                                                        : double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThLow)
                                                            ? pRuleParms.sRuleTxtHigh.ToADLStr()
                                                            : pRuleParms.sRuleTxtNormal.ToADLStr();
                                                rrI.Server =
                                                    double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThHigh)
                                                        ? "ko"
                                                        : double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThLow)
                                                            ? "warn"
                                                            : "ok";
                                                break;
                                            // Type 3 checks the high side first, then zero, then
                                            // the low side, so a zero value is reported as no
                                            // activity only when the high bands do not match.
                                            case 3:
                                                rrI.sReportRuleInf =
                                                    double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThHigh)
                                                        ? pRuleParms.sRuleTxtVryHigh.ToADLStr()
                                                        : double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThLow)
                                                            ? pRuleParms.sRuleTxtHigh.ToADLStr()
                                                            : double.Parse(rrI.sReportRuleVal) == 0
                                                            ? pRuleParms.sRuleTxtNoActvt.ToADLStr()
                                                            : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThHigh)
                                                                ? pRuleParms.sRuleTxtVryLow.ToADLStr()
                                                                : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThLow)
                                                                    ? pRuleParms.sRuleTxtLow.ToADLStr()
                                                                    : pRuleParms.sRuleTxtNormal.ToADLStr();
                                                rrI.Server =
                                                    double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThHigh)
                                                        ? "ko"
                                                        : double.Parse(rrI.sReportRuleVal) > (dVal4AvrgCmp + dThLow)
                                                            ? "warn"
                                                            : double.Parse(rrI.sReportRuleVal) == 0
                                                                ? "ko"
                                                                : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThHigh)
                                                                    ? "ko"
                                                                    : double.Parse(rrI.sReportRuleVal) < (dVal4AvrgCmp - dThLow)
                                                                        ? "warn"
                                                                        : "ok";
                                                break;
                                        }

                                        // Maps the result to a value level, 10 for ko, 8 for warn
                                        // and 0 for ok. The report keeps the maximum level seen.
                                        int iValLvl = rrI.Server == "ko"
                                                        ? VAL_LVL_MX
                                                        : rrI.Server == "warn"
                                                            ? VAL_LVL_MID
                                                            : 0;
                                        report.dMaxValGrd = report.dMaxValGrd < iValLvl ? iValLvl : report.dMaxValGrd;
                                        // A rule fires whenever its text differs from the normal
                                        // text, whether low, high or no-activity.
                                        bValidRule = !rrI.sReportRuleInf.Contains(pRuleParms.sRuleTxtNormal);
                                        bUnExpctdNoData = rrI.sReportRuleInf.Contains(pRuleParms.sRuleTxtNoActvt);
                                        // A no-activity result shows the chance of absence, (1 -
                                        // probability) as a percentage. Other results show the
                                        // measured value in the rule's units.
                                        if (rrI.sReportRuleInf.Contains(pRuleParms.sRuleTxtNoActvt))
                                            rrI.sReportRuleInf = rrI.sReportRuleInf.ToADLStr(((1 - dVal4Cmp) * 100).ToString("0.0") + "%");
                                        else
                                        {
                                            switch (pRuleParms.sRuleUnits.Trim())
                                            {
                                                // Converts decimal hours to a clock time, wrapping
                                                // past 24: 25.25 gives 01:15:00 and 7.5 gives
                                                // 07:30:00.
                                                case "Time":
                                                    double dVal = double.Parse(rrI.sReportRuleVal);
                                                    double dFnc = dVal - (int)dVal;
                                                    dVal = (int)(dVal % 24);
                                                    dFnc = dFnc * 60;
                                                    DateTime pDt = new DateTime(1, 1, 1, (int)dVal, (int)dFnc, 0);
                                                    rrI.sReportRuleVal = string.Format("{0:HH:mm:ss}", pDt);
                                                    break;

                                                // Converts a duration in minutes to hours with two
                                                // decimals: 90 gives "1.50".
                                                case "Hours":
                                                    double fVal = double.Parse(rrI.sReportRuleVal) / 60;
                                                    rrI.sReportRuleVal = fVal.ToString("0.00");
                                                    break;

                                                case "Minutes":
                                                    double eVal = double.Parse(rrI.sReportRuleVal);
                                                    rrI.sReportRuleVal = eVal.ToString("0.00");
                                                    break;

                                                // Truncates to a whole number; units not listed here
                                                // keep the raw value.
                                                case "Int":
                                                    int iCount = (int)double.Parse(rrI.sReportRuleVal);
                                                    rrI.sReportRuleVal = iCount.ToString();
                                                    break;
                                            }

                                            rrI.sReportRuleInf = rrI.sReportRuleInf.ToADLStr(rrI.sReportRuleVal);
                                        }
                                    }
                                    break;
                            }
                        }

                        // Only rules that produced text join the group. Group validity and the
                        // no-data flag are sticky ORs over their rules.
                        if (rrI.sReportRuleInf != "" && rrI.sReportRuleInf != null)
                        {
                            pgrp.pInfGroup.Add(rrI);
                            pgrp.bValid = !pgrp.bValid ? bValidRule : pgrp.bValid;
                            pgrp.bUnExpctdNoData = !pgrp.bUnExpctdNoData ? bUnExpctdNoData : pgrp.bUnExpctdNoData;
                            // Only firing rules count toward the alert count, the grade sum and
                            // the highest rule grade used in the summary.
                            if (bValidRule)
                            {
                                report.iAlrtCount++;
                                report.AverageGrade += pRuleParms.iGrade;
                                report.iMaxRulGrd = report.iMaxRulGrd < pRuleParms.iGrade ? pRuleParms.iGrade : report.iMaxRulGrd;
                            }
                        }
                    }
                }

                // The last group has no following id change, so it is closed here. Unlike the
                // in-loop close, every entry is formatted.
                if (pgrp != null && pgrp.bValid)
                {
                    report.ReportGroups.Add(pgrp);
                    for (int i = 0; i < pgrp.pInfGroup.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(pgrp.pInfGroup[i].sReportRuleInf))
                        {
                            report.sAlrtInf += FormatAlertString(pgrp.pInfGroup[i], report.ReportGroups.Count);
                        }
                    }
                }

                // Severity remains LVL_VERY_LOW and the summary entry is omitted when no rule
                // fired.
                report.sAlrtSvrt = "LVL_VERY_LOW";
                if (report.iAlrtCount > 0)
                {
                    // AverageGrade becomes a mean, but WGT_AVG is 0.0, so it adds nothing to
                    // dTtlGrade.
                    report.AverageGrade = report.AverageGrade / report.iAlrtCount;
                    report.iCntRulGrd = report.iAlrtCount >= REF_CNT ? 10 : report.iAlrtCount / REF_CNT * 10;
                    // Example: 2 firing rules, a ko result and a highest grade of 8 give 4 * 0.2 +
                    // 10 * 0.3 + 8 * 0.5 = 7.8. That is above 5 but not above 8, so the severity
                    // is LVL_LOW.
                    report.dTtlGrade = report.AverageGrade * WGT_AVG + report.iCntRulGrd * WGT_CNT + report.dMaxValGrd * WGT_VAL + report.iMaxRulGrd * WGT_MAX;
                    report.sAlrtSvrt = report.dTtlGrade > SVRT_HIGH ? "LVL_HIGH" : report.dTtlGrade > SVRT_MID ? "LVL_MED" : report.dTtlGrade > SVRT_LOW ? "LVL_LOW" : "LVL_VERY_LOW";
                    // Replaces the validity built from the groups: the report counts only when the
                    // total grade reaches the panel user's sensitivity value.
                    report.bValid = report.dTtlGrade >= report.SensitiveEventCount;
                    if (!report.bValid)
                    {
                        logger.Info("Invalid alert info grade :" + report.dTtlGrade.ToString());
                    }

                    // The summary entry uses the same Name=...;Value={key=value#} layout as
                    // FormatAlertString.
                    report.sAlrtInf = report.sAlrtInf + "Name=Summary;Value={dTtlGrade=" + report.dTtlGrade.ToString() + "#}";
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "GetInfo");
            }
            return report;
        }

        /// <summary>
        /// Serialises one entry as Name=AlertInfo;Value={key=value#key=value...} with '#' between
        /// pairs. Values are inserted as they are.
        /// </summary>
        private string FormatAlertString(ActvtAlrtInf inf, int repGrpCount)
        {
            return "Name=AlertInfo;Value={sReportRuleLbl=" + inf.sReportRuleLbl.ToADLStr()
                   + "#sReportPriodLbl=" + inf.sReportPriodLbl.ToADLStr()
                   + "#sReportPriodHrs=" + inf.sReportPriodHrs
                   + "#sReportRuleVal=" + inf.sReportRuleVal
                   + "#sReportRuleInf=" + inf.sReportRuleInf
                   + "#sReportActvtLbl=" + inf.sReportActvtLbl
                   + "#iGroupId=" + repGrpCount.ToString()
                   + "#sSvrt=" + inf.Server
                   + "}";
        }

        /// <summary>
        /// pAtHm holds one flag per hour, index 0 being midnight. A window that crosses midnight,
        /// such as 22-06, is checked from hour 0 to its end only. The window is valid when at least
        /// 75% of its hours are at home. A start equal to the end is always valid. A list too short
        /// for the window makes the index throw, and the rule is rejected.
        /// </summary>
        private bool IsRuleValid(List<bool> pAtHm, int iRlStrt, int iRlEnd)
        {
            try
            {
                double dTrueCount = 0;
                iRlStrt = iRlStrt > iRlEnd ? 0 : iRlStrt;
                for (int i = iRlStrt; i < iRlEnd; i++)
                    dTrueCount += pAtHm[i] == true ? 1 : 0;
                return (iRlEnd - iRlStrt) * AT_HM_VLD_TH <= dTrueCount;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits the day at door events and marks each hour as at home when the interval holding
        /// it saw more than two non-door events. At most 23 flags are produced, for hours 0 to 22.
        /// Any failure is logged and the list built so far is returned.
        /// </summary>
        private List<bool> GetAtHome(DateTime dDate, string sCpId)
        {
            List<DateTime> pInOutLst = new List<DateTime>();
            List<bool> pAtHomeLst = new List<bool>();
            try
            {
                // Window bounds: the previous day at 23:59:59 and the following day at 00:00:00.
                DateTime dt = dDate.AddDays(-1);
                int yy = dt.Year;
                int mm = dt.Month;
                int dd = dt.Day;
                DateTime preDay = new DateTime(yy, mm, dd, 23, 59, 59);

                dt = dDate.AddDays(+1);
                yy = dt.Year;
                mm = dt.Month;
                dd = dt.Day;
                DateTime nexDay = new DateTime(yy, mm, dd, 00, 00, 00);

                StringBuilder sqlBld = new StringBuilder();
                sqlBld.Append(string.Format("SELECT TOP 1 [DateTime] "));
                sqlBld.Append(string.Format(" FROM [ActvtTbl] "));
                // The last door event before the window opens the first interval. It is added only
                // when it lies before preDay, so the fallback to the current local time is
                // normally skipped.
                string sTailerCond = string.Format(" [CpId]=" + sCpId + " AND [ActvtDevId]=" + DOOR_DV_TYPE + " AND [DateTime]<'{0:yyyy-MM-dd HH:mm:ss}' ", preDay);
                sqlBld.Append(string.Format(" WHERE {0} ", sTailerCond));
                sqlBld.Append(string.Format(" ORDER BY [DateTime] DESC"));
                DataTable pDataTable = _alertHadlerDataManager.GetDataTableForSelect(sqlBld.ToString());
                DateTime prevHomeTrnsDt = pDataTable.Rows.Count > 0 && pDataTable.Rows[0][0] != null ? DateTime.Parse(pDataTable.Rows[0][0].ToString()) : DateTimeService.Get(DateTimeProviderTypeEnum.Local).Value;
                if (prevHomeTrnsDt < preDay)
                {
                    pInOutLst.Add(prevHomeTrnsDt);
                }

                /******  Number of Door Opening *******/
                StringBuilder sqlBld2 = new StringBuilder();
                sqlBld2.Append(string.Format("SELECT [DateTime] "));
                sqlBld2.Append(string.Format(" FROM [ActvtTbl] "));
                // All door events inside the window, in time order, become interval boundaries.
                string sTailerCond3 = string.Format(" [CpId] = " + sCpId + " AND" + "[ActvtDevId] = " + DOOR_DV_TYPE + "" + " AND ( [DateTime]>'{0:yyyy-MM-dd HH:mm:ss}' AND [DateTime]<'{1:yyyy-MM-dd HH:mm:ss}')",
                    preDay, nexDay);
                sqlBld2.Append(string.Format(" WHERE {0} ", sTailerCond3));
                sqlBld2.Append(string.Format(" ORDER BY [DateTime] ASC"));
                DataTable pDataTable2 = _alertHadlerDataManager.GetDataTableForSelect(sqlBld2.ToString());
                foreach (DataRow dr in pDataTable2.Rows)
                {
                    pInOutLst.Add(DateTime.Parse(dr[0].ToString()));
                }

                StringBuilder sqlBld3 = new StringBuilder();
                sqlBld3.Append(string.Format("SELECT TOP 1 [DateTime] "));
                sqlBld3.Append(string.Format(" FROM [ActvtTbl] "));
                // The first door event after the window closes the last interval; when none exists
                // after nexDay, the current time is used instead.
                string sTailerCond2 = string.Format(" [CpId]=" + sCpId + " AND [ActvtDevId]=" + DOOR_DV_TYPE + " AND [DateTime]>'{0:yyyy-MM-dd HH:mm:ss}' ", nexDay);
                sqlBld3.Append(string.Format(" WHERE {0} ", sTailerCond2));
                sqlBld3.Append(string.Format(" ORDER BY [DateTime] ASC"));
                DataTable pDataTable3 = _alertHadlerDataManager.GetDataTableForSelect(sqlBld3.ToString());
                DateTime nextHomeTrnsDt = pDataTable3.Rows.Count > 0 && pDataTable3.Rows[0][0] != null ? DateTime.Parse(pDataTable3.Rows[0][0].ToString()) : DateTimeService.Get(DateTimeProviderTypeEnum.Local).Value;
                pInOutLst.Add(nextHomeTrnsDt > nexDay ? nextHomeTrnsDt : DateTime.Now);

                // Each pair of consecutive boundaries forms one interval; with fewer than two
                // boundaries, no hours are produced.
                DateTime preDtTm = pInOutLst.Count > 0 ? pInOutLst[0] : DateTime.Now;
                for (int i = 1; i < pInOutLst.Count; i++)
                {
                    StringBuilder sqlBld4 = new StringBuilder();
                    sqlBld4.Append(string.Format("SELECT COUNT(*) "));
                    sqlBld4.Append(string.Format(" FROM [ActvtTbl] with (nolock)"));
                    // Counts non-door activity strictly between the two boundaries; this count
                    // decides the at-home flag for every hour of the interval.
                    string sTailerCond4 = string.Format(
                        "[CpId] = " + sCpId +
                        " AND" + "[ActvtDevId] != " + DOOR_DV_TYPE + "" +
                        " AND ( [DateTime]>'{0:yyyy-MM-dd HH:mm:ss}' AND [DateTime]<'{1:yyyy-MM-dd HH:mm:ss}')",
                        preDtTm, pInOutLst[i]);
                    sqlBld4.Append(string.Format(" WHERE {0} ", sTailerCond4));
                    DataTable pDataTable4 = _alertHadlerDataManager.GetDataTableForSelect(sqlBld4.ToString());
                    int iCount = pDataTable4.Rows.Count > 0 && pDataTable4.Rows[0][0] != null ? int.Parse(pDataTable4.Rows[0][0].ToString()) : 0;

                    // Hour boundaries round up when past minute 45. An interval that starts before
                    // this day-of-month is clipped to hour 0, and a final interval ending on
                    // another day is clipped to 23. Door events at 08:50 and 18:10 give hours 0-8,
                    // 9-17 and 18-22.
                    int iPrv = i == 1 && preDtTm.Day != dDate.Day ? 0 :
                                                      (preDtTm.Hour + (preDtTm.Minute > 45 ? 1 : 0));
                    int iNxt = i == pInOutLst.Count - 1 && dDate.Day != pInOutLst[i].Day ? 23 :
                                                       (pInOutLst[i].Hour + (pInOutLst[i].Minute > 45 ? 1 : 0));
                    for (int j = iPrv; j < iNxt; j++)
                    {
                        pAtHomeLst.Add((iCount > AT_HM_TH_VAL));
                    }

                    // When the last boundary falls before hour 23, the remaining hours are filled
                    // as not at home.
                    if (i == pInOutLst.Count - 1 && iNxt < 23)
                    {
                        for (; iNxt < 23; iNxt++)
                        {
                            pAtHomeLst.Add((false));
                        }
                    }

                    preDtTm = pInOutLst[i];
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "GetAtHome");
            }
            return pAtHomeLst;
        }

        /// <summary>
        /// Returns the rules to evaluate for dDate, ordered by group id and then sequence, which
        /// GetInfo depends on. A rule is kept when it is an unexpected type, its window passes the
        /// at-home test, or its threshold type is 2 or 3.
        /// </summary>
        private List<ActvtReportRules> GetReportRules(DateTime dDate, int iCpId)
        {
            List<ActvtReportRules> pActvitReportRules = new List<ActvtReportRules>();
            List<bool> bAtHome = GetAtHome(dDate, iCpId.ToString());

            StringBuilder sqlBld = new StringBuilder();

            sqlBld.Append("SELECT ReportRulesTbl.iReportSetId, ActvtLogicTbl.iDevId, ActvtLogicTbl.iMinDuration, ActvtLogicTbl.iAnalysisTypeId, RuleTbl.iRuleName,convert(varchar, RulePeriodTbl.tPriodStartTime, 108),convert(varchar, RulePeriodTbl.tPriodEndTime, 108),ReportRulesTbl.iRuleTxt,RulePeriodTbl.sPriodLbl,ReportRulesTbl.iRuleGroupId,ReportRulesTbl.iGrade,ActvtDevTbl.ActivityDevType,[sRuleTxtLow],[sRuleTxtHigh],[sRuleTxtNoActvt],[sRuleTxtVryLow],[sRuleTxtVryHigh],[sRuleTxtNormal],[iRuleThType],[Units]");
            sqlBld.Append(" FROM CpUsrTbl INNER JOIN ActvtLogicTbl ON CpUsrTbl.ActvtLogicTbl_iSetId = ActvtLogicTbl.iSetId INNER JOIN ActvtDevTbl ON ActvtLogicTbl.iDevId = ActvtDevTbl.ActivityDevId INNER JOIN ReportRulesTbl INNER JOIN RulePeriodTbl ON ReportRulesTbl.iRulePeriodId = RulePeriodTbl.iRulePeriodId INNER JOIN RuleTbl ON ReportRulesTbl.iRuleId = RuleTbl.iRuleId ON ActvtLogicTbl.iSubSetId = ReportRulesTbl.iActvtSubSetId ");
            // Only periods whose end time of day is at or before the time of day of dDate are
            // selected, so unfinished periods are left out.
            string sTailer = string.Format("CpUsrTbl.iCpId={0} AND ActvtLogicTbl.iReportRulesetId!=0 AND convert(varchar, RulePeriodTbl.tPriodEndTime, 108) <='{1:HH:mm:ss}'", iCpId, dDate);
            sqlBld.Append(string.Format(" WHERE {0} ", sTailer));
            sqlBld.Append(" ORDER BY ReportRulesTbl.iRuleGroupId,ReportRulesTbl.iSequenceId");
            foreach (DataRow dr in _alertHadlerDataManager.GetDataTableForSelect(sqlBld.ToString()).Rows)
            {
                // Columns 5 and 6 are hh:mm:ss strings, so their first two characters give the
                // window's start and end hours.
                bool bOk = IsRuleValid(bAtHome, int.Parse(dr[5].ToString().Substring(0, 2)), int.Parse(dr[6].ToString().Substring(0, 2)));
                int iType = int.Parse(dr[18].ToString());
                bool bNotExpcted = (iType >= 2 && iType <= 3);
                string ruleType = dr[4].ToString().Trim();
                bool bUnconditional = (ruleType == "Unexpected" || ruleType == "Unexpected Signal");
                if (bUnconditional || bOk || bNotExpcted)
                {
                    ActvtReportRules rrI = new ActvtReportRules();
                    rrI.iRuleId = int.Parse(dr[0].ToString());
                    rrI.sActvtType = dr[1].ToString();
                    rrI.iMinDuration = dr[2].ToString();
                    rrI.iAnalysisTypeId = int.Parse(dr[3].ToString());
                    rrI.sRuleType = dr[4].ToString();
                    rrI.sStartTime = dr[5].ToString();
                    rrI.sEndTime = dr[6].ToString();
                    rrI.sRuleLbl = dr[7].ToString();
                    rrI.sRulePriodLbl = dr[8].ToString();
                    rrI.iGroupId = int.Parse(dr[9].ToString());
                    rrI.iGrade = int.Parse(dr[10].ToString());
                    rrI.sActvtLblType = dr[11].ToString();
                    rrI.sRuleTxtLow = dr[12].ToString();
                    rrI.sRuleTxtHigh = dr[13].ToString();
                    rrI.sRuleTxtNoActvt = dr[14].ToString();
                    rrI.sRuleTxtVryLow = dr[15].ToString();
                    rrI.sRuleTxtVryHigh = dr[16].ToString();
                    rrI.sRuleTxtNormal = dr[17].ToString();
                    // A type 3 rule whose window fails the at-home test is downgraded to type 2,
                    // so only unusually high values are judged.
                    rrI.iRuleThType = (!bOk && bNotExpcted && int.Parse(dr[18].ToString()) == 3 ? 2 : int.Parse(dr[18].ToString()));
                    rrI.bUnconditionalRule = bNotExpcted || bUnconditional;
                    rrI.sRuleUnits = dr[19].ToString();
                    pActvitReportRules.Add(rrI);
                }
            }
            return pActvitReportRules;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The date is passed as dd/MM/yyyy to match SQL Server style 103 in the generated filters.
        /// The selected rules are also handed back through pActvitReportRules.
        /// </summary>
        public ActvtInfReport GetAlertInfo(int iCpId, DateTime dDate, out List<ActvtReportRules> pActvitReportRules)
        {
            pActvitReportRules = GetReportRules(dDate, iCpId);
            return GetInfo(iCpId, string.Format("{0:dd/MM/yyyy}", dDate), ref pActvitReportRules);
        }

        #endregion
    }
}
