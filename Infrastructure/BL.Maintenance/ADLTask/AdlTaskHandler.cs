using System;
using WeR.DataAccess;
using WeR.Infrastructure.Interfaces.Task;

namespace BL.Maintenance.ADLTask
{
    public class AdlTaskHandler : IAdlTaskHandler
    {
        /// <summary>
        /// A task pushing the configuration set to the panel, due at once (State 1, as CnfigDataOverrideCls.StartPushCnfigTask
        /// restarts one); false when it could not be written.
        /// </summary>
        public bool CreateNewTask(int panelId, int scenarioId) =>
            SqlDataAccess.Execute("INSERT INTO PushConfigUpdatePanelTaskTable (ConfigSetID, iCpId, State, Retry, StartTime) VALUES (@ConfigSetID, @iCpId, 1, 0, @StartTime)",
                ("ConfigSetID", scenarioId), ("iCpId", panelId), ("StartTime", DateTime.Now)) == 1;
    }
}
