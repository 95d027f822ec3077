/*
 * For each panel id, this code clears stored daily rule results from one day before a reference
 * date, then recomputes them. It reads the panel's rule configurations, and for each one it runs a
 * per-day aggregate query over an activity or cluster table. It measures how far each day's value
 * falls outside the rule's low/high band, links the day to a matching alert status, and inserts a
 * row into DlyFncTbl. Update must call DelB4Updt before StartAnalysis, because the string
 * DelB4Updt returns becomes the lower bound on StartTime for the recomputation. Debug reads the
 * stored rows back into a text report.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;

using LORRITOR.Zeus.Core.Model;
using ServiceBrokerDevice_Infrastructure;
using PostSharp;
using PostSharp.Aspects;

using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    public class DlyAnlsisCls
    {
        /// <summary>
        /// Rule types, cast directly from RtConfigTbl.iRtGroupId. The ACT_ members read from
        /// [ActionTbl] and the CLST_ members read from [ClusterTbl].
        /// </summary>
        public enum E_ActvtRuleType
        {
            E_RULE_TYPE_ACT_START = 4,
            E_RULE_TYPE_ACT_END = 5,
            E_RULE_TYPE_ACT_DURATION = 6,
            E_RULE_TYPE_ACT_COUNT = 10,

            E_RULE_TYPE_CLST_START = 7,
            E_RULE_TYPE_CLST_END = 8,
            E_RULE_TYPE_CLST_DURATION = 9,
            E_RULE_TYPE_CLST_COUNT = 11
        }

        #region handle Logging
        // Handle logging

        // create an instance of the Logger object
        private readonly Logger logger;

        // Constructor is used to setup logger
        public DlyAnlsisCls()
        {
            // The logger is the only per-instance state. The shared logging unit tags every entry
            // this class writes.
            logger = new Logger(typeof(DlyAnlsisCls), WeRLogicalUnit.WERLOGICALUNIT_BL_ANALYSIS);
        }
        #endregion

        #region  Alert Logic

        /// <summary>
        /// Computes one rule's per-day metric and writes one DlyFncTbl row per day. The arguments
        /// are the panel, config id, device, rule type, time-of-day window, low/high band, optional
        /// minimum duration and optional start bound.
        /// </summary>
        private void SvUpdts(string sCpId, string iRtCngId, string sDv, E_ActvtRuleType eRule, string sStrt, string sEnd, float fLwVl, float fHgVl, string sRulMx, string sFrom)
        {
            SqlDataReader dbReader = null;
            SqlDatabase dbCls = null, dbSlct = null;
            string sTble = "", sClmns = "", sCndtns = "";

            try
            {
                logger.Info($"Iterate rule {eRule}; panelId {sCpId}", true);

                // Blank filters add nothing to the query. For example, sRulMx "30" becomes " AND
                // [Duration] > 30", and sFrom becomes a StartTime lower bound.
                sRulMx = sRulMx != "" ? " AND [Duration] > " + sRulMx : sRulMx;
                sFrom = sFrom != "" ? " AND [StartTime] >= '" + sFrom + "'" : sFrom;
                // Every case yields column 0 as the day in SQL Server style 103 (dd/mm/yyyy) and
                // column 1 as a numeric per-day value. The reader loop below relies on that
                // layout.
                switch (eRule)
                {
                    case E_ActvtRuleType.E_RULE_TYPE_ACT_COUNT:
                    case E_ActvtRuleType.E_RULE_TYPE_CLST_COUNT:
                        sClmns = "convert(varchar, [StartTime], 103) AS dDt , SUM(" + (eRule == E_ActvtRuleType.E_RULE_TYPE_CLST_COUNT ? "[ActvtCount]" : "[iNumOfActvt]") + ") AS iSm";
                        sTble = (eRule == E_ActvtRuleType.E_RULE_TYPE_CLST_COUNT ? "[ClusterTbl]" : "[ActionTbl]");
                        // Only the hour digits of the window bounds decide the branch. Window
                        // 08:00:00 to 17:00:00 gives 8 < 17, so it is one range. Window 22:00:00
                        // to 06:00:00 fails the test, so it becomes two ranges: 22:00:00 up to
                        // 23:59:59, and 00:00:00 up to 06:00:00. Equal hours, such as 10:00 to
                        // 10:30, also take the two-range branch.
                        sCndtns = " [iCpId]= " + sCpId + " AND [iDevId]= " + sDv + " AND " + (int.Parse(sStrt.Substring(0, 2)) < int.Parse(sEnd.Substring(0, 2)) ? "( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' ) " : "(( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '23:59:59' ) OR ( convert(varchar, [StartTime], 108) >= '00:00:00' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' )) ") + sRulMx + " " + sFrom + " GROUP BY convert(varchar, [StartTime], 103)  ORDER BY dDt";
                        break;


                    case E_ActvtRuleType.E_RULE_TYPE_ACT_DURATION:
                    case E_ActvtRuleType.E_RULE_TYPE_CLST_DURATION:
                        // The sum of Duration per day, for rows whose start time falls inside the
                        // window.
                        sClmns = "convert(varchar, [StartTime], 103) AS dDt , SUM([Duration])";
                        sTble = (eRule == E_ActvtRuleType.E_RULE_TYPE_CLST_DURATION ? "[ClusterTbl]" : "[ActionTbl]");
                        sCndtns = " [iCpId]= " + sCpId + " AND [iDevId]= " + sDv + " AND " + (int.Parse(sStrt.Substring(0, 2)) < int.Parse(sEnd.Substring(0, 2)) ? "( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' ) " : "(( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '23:59:59' ) OR ( convert(varchar, [StartTime], 108) >= '00:00:00' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' )) ") + sRulMx + " " + sFrom + " GROUP BY convert(varchar, [StartTime], 103)  ORDER BY dDt";
                        break;

                    case E_ActvtRuleType.E_RULE_TYPE_ACT_END:
                    case E_ActvtRuleType.E_RULE_TYPE_CLST_END:
                        // The earliest end time per day, as decimal hours. An end at 07:45 gives 7
                        // + 45/60 = 7.75.
                        sClmns = "convert(varchar, [StartTime], 103) AS dDt , MIN(DATEPART(hh, [EndTime])" + " " + " + CONVERT(FLOAT,( DATEPART(mi, [EndTime]) / 60.0 ) ))";
                        sTble = (eRule == E_ActvtRuleType.E_RULE_TYPE_CLST_END ? "[ClusterTbl]" : "[ActionTbl]");
                        sCndtns = " [iCpId]= " + sCpId + " AND [iDevId]= " + sDv + " AND " + (int.Parse(sStrt.Substring(0, 2)) < int.Parse(sEnd.Substring(0, 2)) ? "( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' ) " : "(( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '23:59:59' ) OR ( convert(varchar, [StartTime], 108) >= '00:00:00' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' )) ") + sRulMx + " " + sFrom + " GROUP BY convert(varchar, [StartTime], 103)  ORDER BY dDt";
                        break;

                    case E_ActvtRuleType.E_RULE_TYPE_ACT_START:
                    case E_ActvtRuleType.E_RULE_TYPE_CLST_START:
                        // The same decimal-hour form as the END case, taken from StartTime
                        // instead.
                        sClmns = "convert(varchar, [StartTime], 103) AS dDt , MIN(DATEPART(hh, [StartTime])" + " " + " + CONVERT(FLOAT,( DATEPART(mi, [StartTime]) / 60.0 ) ))";
                        sTble = (eRule == E_ActvtRuleType.E_RULE_TYPE_CLST_START ? "[ClusterTbl]" : "[ActionTbl]");
                        sCndtns = " [iCpId]= " + sCpId + " AND [iDevId]= " + sDv + " AND " + (int.Parse(sStrt.Substring(0, 2)) < int.Parse(sEnd.Substring(0, 2)) ? "( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' ) " : "(( convert(varchar, [StartTime], 108) >= '" + sStrt + "' AND  convert(varchar, [StartTime], 108) <   '23:59:59' ) OR ( convert(varchar, [StartTime], 108) >= '00:00:00' AND  convert(varchar, [StartTime], 108) <   '" + sEnd + "' )) ") + sRulMx + " " + sFrom + " GROUP BY convert(varchar, [StartTime], 103)  ORDER BY dDt";
                        break;

                    // Any other rule type leaves the table, columns and conditions as empty
                    // strings before the select is issued.
                    default:
                        break;
                }

                // Two connections are used. dbCls runs the alert lookup and insert for each row
                // while the reader opened on dbSlct is still being iterated.
                dbCls = new SqlDatabase();
                dbSlct = new SqlDatabase();
                dbReader = dbSlct.SelectData(sTble, sClmns, sCndtns, "");
                if (dbReader != null)
                {
                    while (dbReader.Read())
                    {
                        // This is the signed distance outside the band, zero inside it. With low
                        // 10 and high 20: a value of 5 gives -5, 25 gives 5, and 15 gives 0.
                        double fDif = (fLwVl > dbReader.GetDouble(1) ? (dbReader.GetDouble(1) - fLwVl) : (dbReader.GetDouble(1) > fHgVl ? (dbReader.GetDouble(1) - fHgVl) : (0)));
                        // The distance is scaled by the band width. Continuing the example, -5/10
                        // = -0.5 and 5/10 = 0.5. Debug later grades this ratio.
                        double fMrgn = fDif / (fHgVl - fLwVl);
                        // The dd/mm/yyyy day string is parsed with the current culture's date
                        // rules.
                        DateTime Isrtdt = Convert.ToDateTime(dbReader.GetString(0));
                        //find alert id by panel id by date , status = Low Activity
                        int iAlrtId = dbCls.GetId("[ActvtAlrtStsTbl]", "MAX([iAlertStatusId])", "[iCpId] = " + sCpId + " AND [sAlrt]='low activity alert' AND (( convert(varchar, [dStatusDateTime], 103) = '" + dbReader.GetString(0) + "' AND DATEPART(hh, [dStatusDateTime]) != 0 ) OR ( convert(varchar, [dStatusDateTime], 103) = '" + String.Format("{0:dd/MM/yyyy}", Isrtdt.AddDays(1)) + "' AND DATEPART(hh, [dStatusDateTime]) = 0))");
                        //insert to database
                        dbCls.Insert(
                                "[DlyFncTbl]",
                                "[DlyFuncDt],[iRtConfigId],[DlyFncVal],[DlyDifVal],[DlyFncDifLvl],[iAlertStatusId]",
                                "'" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", Isrtdt) + "'," + iRtCngId + "," + dbReader.GetDouble(1).ToString(CultureInfo.InvariantCulture) + "," + fDif.ToString(CultureInfo.InvariantCulture) + "," + fMrgn.ToString(CultureInfo.InvariantCulture) + "," + iAlrtId,
                                "[DlyFncId]");
                    }
                }
                // Resources are released on the success path. The catch block below repeats this
                // when an earlier step throws.
                dbReader.Close();
                dbCls.DbClose();
                dbSlct.DbClose();
            }
            catch (Exception ex)
            {
                // A failure is logged and swallowed, so StartAnalysis goes on with the panel's
                // next rule.
                logger.Info($"Rule {eRule} processing failed; panelId {sCpId}: {ex}", true);
                if (dbCls != null) dbCls.DbClose();
                if (dbSlct != null) dbSlct.DbClose();
                if (dbReader != null) dbReader.Close();
            }
        }
        /// <summary>
        /// Deletes the panel's DlyFncTbl rows from one day before the date of activity iFrom
        /// onward. It returns that cutoff as "yyyy-MM-dd HH:mm:ss", returns "" when iFrom is not
        /// positive, and returns null on failure.
        /// </summary>
        private string DelB4Updt(int iFrom, string sCpId)
        {
            SqlDataReader dbReader = null;
            SqlDatabase dbSlct = null;
            string sRtr = "";

            try
            {
                if (iFrom > 0)
                {
                    dbSlct = new SqlDatabase();
                    dbReader = dbSlct.SelectData("[ActvtTbl]", "convert(varchar,[DateTime], 103)", "[ActvtId] = " + iFrom + " AND [CpId] = " + sCpId, "");
                    // If no activity row matches, the cutoff falls back to the current time,
                    // keeping its time of day.
                    DateTime dRtStrt = DateTime.Now;
                    if (dbReader != null && dbReader.Read())
                    {
                        // Appending midnight puts the cutoff at the start of the activity's day.
                        dRtStrt = Convert.ToDateTime(dbReader.GetString(0) + " 00:00:00");
                    }
                    dbReader.Close();
                    // The cutoff moves back one day. For an activity on day D, rows dated from
                    // 00:00 on D-1 are removed and later recomputed.
                    dRtStrt = dRtStrt.AddDays(-1);
                    // The join to RtConfigTbl limits the delete to rows whose rule configuration
                    // belongs to this panel.
                    dbSlct.DeleteFromTbl("DlyFncTbl", "[DlyFncId] IN"
                        + "(SELECT [DlyFncId] FROM DlyFncTbl INNER JOIN "
                        + " RtConfigTbl ON DlyFncTbl.iRtConfigId = RtConfigTbl.iRtConfigId "
                        + "WHERE [DlyFuncDt] >= '" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dRtStrt) + "' AND RtConfigTbl.iCpId =" + sCpId + ")");
                    sRtr = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dRtStrt);
                    dbSlct.DbClose();
                }
            }
            catch (Exception ex)
            {
                logger.Info($"Delete before update failed; panelId {sCpId}: {ex}", true);
                // Null tells Update to skip analysis for this panel. A successful run returns a
                // non-null string.
                sRtr = null;
                if (dbSlct != null) dbSlct.DbClose();
                if (dbReader != null) dbReader.Close();
            }

            return sRtr;
        }
        /// <summary>
        /// Loads the panel's rule configurations with iRtConfigType 1 and runs SvUpdts for each
        /// one. sFrom bounds StartTime, and an empty sFrom applies no bound.
        /// </summary>
        private void StartAnalysis(string sCpId, string sFrom)
        {
            SqlDataReader dbReader = null;
            SqlDatabase dbSlct = null;
            
            try
            {
                dbSlct = new SqlDatabase();
                dbReader = dbSlct.SelectData
                    (
                    "[RtConfigTbl]",
                    "[iRtConfigId],[iDevId],[iRtGroupId],[iCnfigVal2],[iCnfigVal3],[iCnfigVal4],[iCnfigVal5],[iCnfigVal7]",
                    "[iCpId] = " + sCpId + " AND [iRtConfigType]=1",
                    ""
                    );
                if (dbReader != null)
                {
                    while (dbReader.Read())
                    {
                        // Column mapping: 0 is the config id, 1 the device, 2 the rule type, 3 and
                        // 4 the window start and end, 5 and 6 the low and high band (stored as
                        // strings), and 7 the optional minimum duration, where NULL maps to "".
                        SvUpdts(sCpId, (dbReader.GetInt32(0)).ToString(), (dbReader.GetInt32(1)).ToString(), (E_ActvtRuleType)dbReader.GetInt32(2), dbReader.GetString(3).Trim(), dbReader.GetString(4).Trim(), float.Parse(dbReader.GetString(5)), float.Parse(dbReader.GetString(6)), (dbReader.IsDBNull(7) ? "" : dbReader.GetString(7).Trim()), sFrom);
                    }
                }
                dbReader.Close();
                dbSlct.DbClose();
            }
            catch (Exception ex)
            {
                logger.Info($"Start analysis failed; panelId {sCpId}: {ex}", true);
                if (dbSlct != null) dbSlct.DbClose();
                if (dbReader != null) dbReader.Close();
            }
        }
        #endregion

        #region public functions
        private const string DLY_ANLS_ID = "1";
        /// <summary>
        /// Processes every panel id in order. The first and last ids appear in the begin and end
        /// log entries. An exception anywhere, including on an empty array at sCpInRange[0], is
        /// swallowed and stops the remaining panels.
        /// </summary>
        public void Update(ref string[] sCpInRange)
        {
            try
            {
                logger.Info
                    (
                    String.Format
                        (
                        "Update DlyAnalysis sCpInRange[0]: {0} ; sCpInRange[n]: {1}",
                        sCpInRange[0],
                        sCpInRange[sCpInRange.Length - 1]),
                    true,
                    MethodPhase.BEGIN
                    );

                for (int curElm = 0; curElm < sCpInRange.Length; curElm++)
                {
                    string sCpId = sCpInRange[curElm];
                    #region start analysis Section

                    // The panel id, converted to an int, is also passed as the activity id that
                    // DelB4Updt looks up.
                    string sStrtFrom = DelB4Updt(Convert.ToInt32(sCpId), sCpInRange[curElm]);
                    // A null result skips analysis for this panel. An empty result runs analysis
                    // with no start bound.
                    if (sStrtFrom != null) StartAnalysis(sCpInRange[curElm], sStrtFrom);

                    #endregion
                }

                logger.Info
                    (
                    String.Format
                        (
                        "Update DlyAnalysis sCpInRange[0]: {0} ; sCpInRange[n]: {1}",
                        sCpInRange[0],
                        sCpInRange[sCpInRange.Length - 1]),
                    true,
                    MethodPhase.END
                    );
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Builds a text report of stored daily results that have a linked alert and a non-zero
        /// deviation ratio. On any exception it returns whatever text was built so far.
        /// </summary>
        public string Debug(string sCpId)
        {
            string sRtr = "";
            SqlDataReader dbReader = null;
            SqlDatabase dbSlct = null;
            string sPrvDt = "";
            try
            {
                dbSlct = new SqlDatabase();
                // Ordering by date, then device, then iCnfigVal2 keeps each day's rows contiguous,
                // which the header logic below depends on.
                dbReader = dbSlct.SelectData
                    (
                    "AnalysisTypeTbl INNER JOIN RtConfigTbl ON AnalysisTypeTbl.AnalysisTypeId = RtConfigTbl.iRtGroupId INNER JOIN ActvtAlrtStsTbl INNER JOIN DlyFncTbl ON ActvtAlrtStsTbl.iAlertStatusId = DlyFncTbl.iAlertStatusId ON RtConfigTbl.iRtConfigId = DlyFncTbl.iRtConfigId",
                    "convert(varchar, [DlyFuncDt], 102) AS dDt, DlyFncTbl.DlyFncVal, DlyFncTbl.DlyDifVal, DlyFncTbl.DlyFncDifLvl,RtConfigTbl.iCnfigVal1, RtConfigTbl.iCnfigVal2, RtConfigTbl.iCnfigVal3, RtConfigTbl.iCnfigVal4,RtConfigTbl.iCnfigVal5,convert(varchar,ActvtAlrtStsTbl.dStatusDateTime, 108 ),AnalysisTypeTbl.AnalysisType",
                    "DlyFncTbl.iAlertStatusId!=0 AND DlyFncTbl.DlyFncDifLvl != 0",
                    "dDt , RtConfigTbl.iDevId , RtConfigTbl.iCnfigVal2"
                    );
                if (dbReader != null)
                {
                    while (dbReader.Read())
                    {
                        // A date header, in style 102 with the first row's alert time, is written
                        // only when the day changes from the previous row.
                        if (sPrvDt != dbReader.GetString(0))
                        {
                            sRtr += Environment.NewLine + dbReader.GetString(0).Trim() + "(alert on :" + dbReader.GetString(9).Trim() + ")" + Environment.NewLine;
                            sRtr += "#################################" + Environment.NewLine;
                        }


                        sRtr += dbReader.GetString(4).Trim() + "(" + dbReader.GetString(5).Trim() + " - " + dbReader.GetString(6).Trim() + ")" + Environment.NewLine;

                        sRtr += dbReader.GetString(7).Trim() + " - " + dbReader.GetString(8).Trim() + ":" + Environment.NewLine;


                        sRtr += "Val(" + dbReader.GetDouble(1).ToString("N2") + "),Dif(" + dbReader.GetDouble(2).ToString("N2") + ")" + Environment.NewLine;
                        // The deviation ratio is graded by its absolute value: 0.2 or less is Low,
                        // 0.4 or less is Mid, and anything larger is High. A ratio of -0.3 prints
                        // "Mid Below avarage".
                        sRtr += System.Math.Abs(dbReader.GetDouble(3)) <= 0.2 ? "Low " : System.Math.Abs(dbReader.GetDouble(3)) <= 0.4 ? "Mid " : "High ";
                        // A negative ratio means the value fell below the low bound, and a
                        // positive one means it rose above the high bound.
                        sRtr += (dbReader.GetDouble(3) < 0 ? "Below avarage" : "above avarage") + Environment.NewLine + Environment.NewLine;
                        // Tracks the raw date string so the next row can detect a change of day.
                        sPrvDt = dbReader.GetString(0);
                    }
                }
                dbReader.Close();
                dbSlct.DbClose();
            }
            catch (Exception)
            {
                if (dbSlct != null) dbSlct.DbClose();
                if (dbReader != null) dbReader.Close();
            }

            return sRtr;
        }
        #endregion
    }
}
