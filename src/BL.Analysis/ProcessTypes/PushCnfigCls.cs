/*
 * Picks panel and config-set pairs whose data rows are still at iState 0 and whose period is long
 * enough, then applies a config override to each pair. When the config set covers at least two
 * alert types, it also registers the panel config set and creates a task. Two SqlDatabase
 * connections are used: one keeps the reader open while the other runs the count query and the
 * state updates. The panel's iState values are then advanced, and a bool is returned.
 */
using WeR.Infrastructure.Enums.Adl;
using System;
using System.Data.SqlClient;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Constants.Analysis;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Task;

namespace BL.Analysis.ProcessTypes
{
    public class PushCnfigCls
    {
        /// <summary>
        /// Day threshold with a default of 30. GetDbReader keeps only periods whose iTotalDys is
        /// strictly greater, so with 30 a 30-day period is skipped and a 31-day one is picked.
        /// </summary>
        private readonly int VLID_CNFIG_TIME = Config.GetSettingByKey<int>("VLID_CNFIG_TIME", 30);
        private readonly IPanelConfigSetDataAccess _panelConfigSetDataAccess = IocManager.Instance.Resolve<IPanelConfigSetDataAccess>();
        private readonly Logger _logger = new Logger(typeof(PushCnfigCls), WeRLogicalUnit.PushConfig);

        public PushCnfigCls() { }

        //Check Configure Set and start Panel Setup
        public bool Update(ref string[] panelList)
        {
            // cDbConnettRD holds the open reader for the whole loop, so the count query and the
            // updates go through this second connection.
            SqlDatabase cDbConnett = null;
            SqlDatabase cDbConnettRD = null;
            _logger.Info("Start running PushCnfig Update ");
            // Starts true, so a null reader or a query with no rows returns true. Otherwise each
            // row overwrites it, so the returned value reflects only the last row read.
            bool mbCnfig = true;
            try
            {
                cDbConnett = new SqlDatabase();
                cDbConnettRD = new SqlDatabase();
                CnfigDataOverrideCls cCnfigOveride = new CnfigDataOverrideCls();

                using (System.Data.SqlClient.SqlDataReader cDbRd = GetDbReader(panelList, cDbConnettRD))
                {
                    int nScenId = 0, nCPID = 0;
                    bool bOneRule = false;
                    if (cDbRd != null)
                    {
                        int i = 0;
                        while (cDbRd.Read())
                        {
                            _logger.Info($"Iterating in Update() on row {i}");
                            i++;

                            // True when the row's config set (column 1) has at least two distinct
                            // iAlertType values: a count of 2 gives true and a count of 1 gives
                            // false. The same value also gates task creation below.
                            bOneRule = mbCnfig = cDbConnett.GetId("ActvtSceDataTbl INNER JOIN ActvtScenarioTbl ON ActvtSceDataTbl.iActvtScenarioId = ActvtScenarioTbl.iActvtScenarioId", "COUNT(DISTINCT [iAlertType])", "ActvtScenarioTbl.iScenCnfigSetId=" + cDbRd.GetInt32(1)) >= 2;

                            nScenId = cDbRd.GetInt32(1);
                            nCPID = cDbRd.GetInt32(0);
                            cCnfigOveride.OverrideConfigset(nCPID.ToString(), nScenId, bImmidiate: false);

                            if (mbCnfig)
                            {
                                _panelConfigSetDataAccess.SetPanelConfigSet(nCPID, nScenId, AdlRuleDefinitionTypeEnum.PanelCreation);

                                // The task result replaces the flag, so a failed task makes the
                                // method return false unless a later row sets the flag again.
                                mbCnfig = IocManager.Instance.Resolve<IAdlTaskHandler>().CreateNewTask(nCPID, nScenId);
                            }
                            // For this panel, states 1 and 2 move to 255 and state 3 moves to 10
                            // before state 0 is promoted. This order means rows set to 2 below are
                            // not pushed straight to 255 by the same row.
                            cDbConnett.UpdateTbl("[ActvtSceDataTbl]", "[iState] = 255", "[iCpId]=" + nCPID.ToString() + " AND ( [iState] = 1 OR [iState] = 2 )");
                            cDbConnett.UpdateTbl("[ActvtSceDataTbl]", "[iState] = 10", "[iCpId]=" + nCPID.ToString() + " AND ( [iState] = 3 )");

                            if (bOneRule && nScenId != 0 && nCPID != 0)
                            {
                                cDbConnett.UpdateTbl("[ActvtSceDataTbl]", "[iState] = 2", "[iCpId]=" + nCPID.ToString() + " AND [iState] = 0");
                            }


                            _logger.Info($"Iterating in Update() on row {i}", true, MethodPhase.End);
                        }
                    }

                    //Close DB
                    cDbConnett.DbClose();
                    // Both connections are closed here only on the normal path; the catch block
                    // closes them after an exception.
                    cDbConnettRD.DbClose();
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Update");
                // Any exception makes the method return false, including the
                // IndexOutOfRangeException that an empty panelList raises in GetDbReader.
                mbCnfig = false;
                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }
                if (cDbConnettRD != null)
                {
                    cDbConnettRD.DbClose();
                }
            }
            _logger.Info("End running PushCnfig Update ", true, MethodPhase.End);
            return mbCnfig;
        }

        /// <summary>
        /// Treats the first and last entries of panelList as an inclusive iCpId range, so
        /// {"5","9","7"} selects ids 5 through 9 and middle entries are ignored. Returns null if
        /// either end does not parse as a long.
        /// </summary>
        private SqlDataReader GetDbReader(string[] panelList, SqlDatabase cDbConnett)
        {
            if (!long.TryParse(panelList[0], out long firstPanelId) || !long.TryParse(panelList[panelList.Length - 1], out long lastPanelId))
            {
                return null;
            }
            return cDbConnett.SelectData("ActvtSceDataTbl INNER JOIN ActvtScenarioTbl ON ActvtSceDataTbl.iActvtScenarioId = ActvtScenarioTbl.iActvtScenarioId INNER JOIN DvPriodTbl ON ActvtScenarioTbl.iActvtScenarioId = DvPriodTbl.iActvtScenarioId", "DISTINCT ActvtSceDataTbl.iCpId, ActvtScenarioTbl.iScenCnfigSetId", "( ActvtSceDataTbl.iState = 0 AND DvPriodTbl.iTotalDys > " + VLID_CNFIG_TIME + " ) AND ActvtSceDataTbl.iCpId between " + firstPanelId + " AND " + lastPanelId, "");
        }
    }
}
