/*
 * Applies stored override values to the scenario data of each charge point's latest config set and
 * queues a config push when anything changed. Update drives the flow for a range of ids:
 * GetPeriodList reads the override windows, GetiCnfigSetId picks the newest config set, and
 * OverrideLastUpdate raises iParm1 on matching scenario rows. If any row changed in immediate
 * mode, StartPushCnfigTask rearms the push task; after the loop, OverrideChangeState flags every
 * override row as applied. Each method opens its own SqlDatabase and closes it in finally, and
 * exceptions are logged, not rethrown, so callers get the default result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using WeR.Infrastructure.ApiPostWrapper.SimulationModel.SqlScope;
using WeR.Infrastructure.Logging;
namespace BL.Analysis.ProcessTypes
{
    [DbCnt(Enums.eDbName.CustCmpName, Enums.eSqlPrc.ParmCnfig)]
    public class CnfigDataOverrideCls
    {
        private readonly Logger logger;
        public CnfigDataOverrideCls()
        {
            logger = new Logger(typeof(CnfigDataOverrideCls), WeR.Infrastructure.Logging.Entites.WeRLogicalUnit.Analysis);
        }

        /// <summary>
        /// Rows with iCpId=0 apply to every charge point, so they are returned along with the id's
        /// own rows; bImmidiate limits the result to rows still at iState=0. Times come back as
        /// hh:mm:ss strings via style 108. A non-numeric sCpId makes int.Parse throw, which is
        /// logged and yields an empty list.
        /// </summary>
        public List<sCpPeriodInf> GetPeriodList(string sCpId, bool bImmidiate)
        {
            SqlDataReader m_SqlDataReader = null;
            var lResult = new List<sCpPeriodInf>();
            SqlDatabase m_oDbCls = null;
            try
            {
                m_oDbCls = new SqlDatabase();
                m_SqlDataReader = m_oDbCls.SelectData("ActvtSceDataTableOverRide INNER JOIN  ActvtScenarioTableOverRide " +
                        "ON ActvtSceDataTableOverRide.iActvtScenarioId = ActvtScenarioTableOverRide.iActvtScenarioId",
                         "convert(varchar, StartTime , 108) AS scStertDt,convert(varchar, EndTime , 108) AS scEndDt" +
                         ",iAlertType, iDevId ,iParm1 , SceDataId", "([iCpId]=0 OR [iCpId]=" + int.Parse(sCpId) + ")" + (bImmidiate ? " AND [iState]=0" : ""), "");
                if (m_SqlDataReader != null)
                {
                    while (m_SqlDataReader.Read())
                    {
                        var pr = new sCpPeriodInf();
                        pr.sSceStart = (string)m_SqlDataReader["scStertDt"];
                        pr.sSceEnd = (string)m_SqlDataReader["scEndDt"];
                        // A NULL column makes these casts throw, so the rows read so far are
                        // returned and the rest are skipped.
                        pr.iAlrtTypeId = (int)m_SqlDataReader["iAlertType"];
                        pr.iDvId = (int)m_SqlDataReader["iDevId"];
                        pr.iCnfigVal = (int)m_SqlDataReader["iParm1"];
                        pr.iCnfigId = (int)m_SqlDataReader["SceDataId"];
                        lResult.Add(pr);
                    }
                    m_SqlDataReader.Close();
                }
            }
            catch (Exception exp)
            {
                logger.Error(exp, "GetPeriodList");
            }
            finally
            {
                // Closes again here so the reader is released when Read or a cast throws before
                // the Close above.
                if (m_SqlDataReader != null)
                    m_SqlDataReader.Close();
                if (m_oDbCls != null)
                    m_oDbCls.DbClose();
            }
            return lResult;
        }
        /// <summary>
        /// TOP (1) with ORDER BY 1 DESC selects the highest ConfigSetID for the charge point; 0 is
        /// returned when the lookup throws.
        /// </summary>
        public int GetiCnfigSetId(string sCpId)
        {
            int iResult = 0;
            SqlDatabase m_oDbCls = null;
            try
            {
                m_oDbCls = new SqlDatabase();

                iResult = m_oDbCls.GetId("[PushConfigUpdatePanelTaskTable]", "TOP (1) ConfigSetID", "[iCpId]=" + int.Parse(sCpId) + " ORDER BY 1 DESC");


            }
            catch (Exception exp)
            {
                logger.Error(exp, "GetiCnfigSetId");
            }
            finally
            {
                if (m_oDbCls != null)
                    m_oDbCls.DbClose();
            }
            return iResult;
        }
        /// <summary>
        /// Returns true only when at least one scenario row was raised to pPeriod.iCnfigVal; rows
        /// already at or above that value are left alone because of the iParm1 &lt; filter.
        /// </summary>
        public bool OverrideLastUpdate(string sCpId, int iCnfigSetId, sCpPeriodInf pPeriod)
        {
            SqlDataReader m_SqlDataReader = null;
            SqlDatabase m_oDbCls = null;
            var bResult = false;
            try
            {
                m_oDbCls = new SqlDatabase();
                var strSceDataId = "";
                // Only the hour digits decide whether the window crosses midnight: 22:00:00 to
                // 06:00:00 gives 22 > 6, so it matches 22:00:00–23:59:59 OR 00:00:00–06:00:00,
                // while 08:00:00 to 17:00:00 is one range. A window like 10:30:00 to 10:15:00 has
                // equal hours and so matches nothing. Zero-padded hh:mm:ss strings compare
                // correctly as text, and only the scenario start time is tested.
                var strDtStrt = int.Parse(pPeriod.sSceStart.Substring(0, 2)) > int.Parse(pPeriod.sSceEnd.Substring(0, 2))
                    ? " ( ( convert(varchar,  ActvtScenarioTbl.StartTime , 108) >= '" + pPeriod.sSceStart.Replace("'", "''") + "' AND convert(varchar,  ActvtScenarioTbl.StartTime , 108) <= '23:59:59') " +
                    "OR  ( convert(varchar,  ActvtScenarioTbl.StartTime , 108) >= '00:00:00' AND  convert(varchar,  ActvtScenarioTbl.StartTime , 108) <= '" + pPeriod.sSceEnd.Replace("'", "''") + "') )"
                        : " (  convert(varchar,  ActvtScenarioTbl.StartTime , 108) >= '" + pPeriod.sSceStart.Replace("'", "''") + "'  " +
                         "AND  convert(varchar,  ActvtScenarioTbl.StartTime , 108) <= '" + pPeriod.sSceEnd.Replace("'", "''") + "' )";
                m_SqlDataReader = m_oDbCls.SelectData("ActvtSceDataTbl INNER JOIN ActvtScenarioTbl " +
                    "ON ActvtSceDataTbl.iActvtScenarioId = ActvtScenarioTbl.iActvtScenarioId ",
                      "[SceDataId],[iParm1],convert(varchar,  ActvtScenarioTbl.StartTime , 108) AS dtStrt" +
                      ",convert(varchar,  ActvtScenarioTbl.EndTime , 108) AS dtEnd", "ActvtScenarioTbl.iScenCnfigSetId=" + iCnfigSetId + " AND ActvtSceDataTbl.iDevId=" +
                      pPeriod.iDvId + " AND ActvtSceDataTbl.iAlertType =" + pPeriod.iAlrtTypeId + " AND ActvtSceDataTbl.iParm1 <" +
                      pPeriod.iCnfigVal + " AND " + strDtStrt, "");

                if (m_SqlDataReader != null)
                {
                    while (m_SqlDataReader.Read())
                    {
                        logger.Info("", "Cp:" + sCpId + ";DevId:" + pPeriod.iDvId + ";Period:" + (string)m_SqlDataReader["dtStrt"] + " to " + (string)m_SqlDataReader["dtEnd"] +
                            ";Old config:" + (int)m_SqlDataReader["iParm1"] + ";New config:" + pPeriod.iCnfigVal);
                        // Builds a where clause such as "SceDataId=5 OR SceDataId=9" covering
                        // every matched row.
                        strSceDataId += strSceDataId == "" ? "" : " OR ";
                        strSceDataId += " SceDataId=" + (int)m_SqlDataReader["SceDataId"];
                        bResult = true;
                    }
                    m_SqlDataReader.Close();
                }

                // Runs only after a match, so UpdateTbl never gets an empty where clause here.
                if (bResult)
                    m_oDbCls.UpdateTbl("[ActvtSceDataTbl]", "[iParm1]=" + pPeriod.iCnfigVal, strSceDataId);
            }
            catch (Exception exp)
            {
                logger.Error(exp, "OverrideLastUpdate");
            }
            finally
            {
                if (m_SqlDataReader != null)
                    m_SqlDataReader.Close();
                if (m_oDbCls != null)
                    m_oDbCls.DbClose();
            }
            return bResult;
        }
        public void StartPushCnfigTask(int iCnfigSetId)
        {
            SqlDatabase m_oDbCls = null;
            try
            {
                m_oDbCls = new SqlDatabase();

                // Sets State=1, clears Retry and writes a StartTime one day before now in local
                // time, so the stored start is already in the past.
                m_oDbCls.UpdateTbl("[PushConfigUpdatePanelTaskTable]",
                    "[State]=1,[Retry]=0,[StartTime]='" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now.AddDays(-1)) + "'",
                    "[ConfigSetID]=" + iCnfigSetId);
            }
            catch (Exception exp)
            {
                logger.Error(exp, "StartPushCnfigTask");
            }
            finally
            {
                if (m_oDbCls != null)
                    m_oDbCls.DbClose();
            }
        }
        public void OverrideChangeState()
        {
            SqlDatabase m_oDbCls = null;
            try
            {
                m_oDbCls = new SqlDatabase();

                // The empty where clause marks every override row as applied, not just those of
                // the charge points just processed.
                m_oDbCls.UpdateTbl("[ActvtSceDataTableOverRide]", "[iState]=1", "");
            }
            catch (Exception exp)
            {
                logger.Error(exp, "OverrideChangeState");
            }
            finally
            {
                if (m_oDbCls != null)
                    m_oDbCls.DbClose();
            }
        }
        public bool IsAnyUpdate()
        {
            bool bResult = false;
            SqlDatabase m_oDbCls = null;
            try
            {
                m_oDbCls = new SqlDatabase();

                // True when any override row is still pending at iState=0.
                bResult = m_oDbCls.GetId("[ActvtSceDataTableOverRide]", "COUNT(*)", "[iState]=0") > 0;
            }
            catch (Exception exp)
            {
                logger.Error(exp, "IsAnyUpdate");
            }
            finally
            {
                if (m_oDbCls != null)
                    m_oDbCls.DbClose();
            }
            return bResult;
        }
        /// <summary>
        /// Applies the overrides to a given config set without starting a push or changing the
        /// override state.
        /// </summary>
        public void OverrideConfigset(string sCpId, int iCnfigSetId, bool bImmidiate = true)
        {
            foreach (var pPeriod in GetPeriodList(sCpId, bImmidiate))
            {
                OverrideLastUpdate(sCpId, iCnfigSetId, pPeriod);
            }
        }
        /// <summary>
        /// The array is never reassigned despite ref. An empty array throws at the first log line,
        /// outside any try.
        /// </summary>
        public void Update(ref string[] sCpInRange, int iFromId, int iToId, bool bImmidiate = true)
        {
            logger.Info($"Update CnfigDataOverride sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, WeR.Infrastructure.Logging.Entites.MethodPhase.Start);

            // Progress step for roughly every tenth of the range: with 25 ids iThreshold is 2, so
            // logs appear at i=0, 2, 4… and i=4 reports (4*10)/2 = 20%. Fewer than 10 ids gives 0
            // and no progress logs.
            int iThreshold = sCpInRange.Count() / 10;
            int i = 0;
            // In non-immediate mode the loop always runs; in immediate mode it is skipped entirely
            // when no override is pending.
            if (!bImmidiate || IsAnyUpdate())
            {
                foreach (var sCpId in sCpInRange)
                {
                    var lstPeriod = GetPeriodList(sCpId, bImmidiate);
                    int iCnfigSetId = GetiCnfigSetId(sCpId);
                    bool bChanged = false;
                    foreach (var pPeriod in lstPeriod)
                    {
                        // |= keeps every period processed, not stopping at the first change.
                        bChanged |= OverrideLastUpdate(sCpId, iCnfigSetId, pPeriod);
                    }
                    // Pushes are only queued in immediate mode, and only for the config set that
                    // was actually changed.
                    if (bChanged && bImmidiate)
                    {
                        logger.Info($"StartPushCnfigTask - iCnfigSetId: {iCnfigSetId}");
                        StartPushCnfigTask(iCnfigSetId);
                    }

                    if (iThreshold > 0 && i % iThreshold == 0)
                    {
                        logger.Info("Update() CnfigDataOverride " + (i * 10) / iThreshold + "% percents done");
                    }
                    i++;
                }
                // Runs once after all charge points, in both modes, so pending overrides are not
                // reapplied by the next immediate run.
                OverrideChangeState();
            }
            logger.Info($"Update CnfigDataOverride sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, WeR.Infrastructure.Logging.Entites.MethodPhase.End, null, "Update");
        }
    }
}
