using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The panels in the database.
    /// </summary>
    public interface IPanelsDataManagerAdl
    {
        /// <summary>The ids of the panels from startPanelId to endPanelId.</summary>
        IEnumerable<int> GetPanelIdsList(int startPanelId, int endPanelId);

        /// <summary>The ids of the panels in the range that have activities in the activity id range.</summary>
        IEnumerable<int> GetPanelIdsListByActivitiesRange(int startPanelId, int endPanelId, int startActivityId, int endActivityId);

        /// <summary>Records that the analysis job of the process has finished.</summary>
        void UpdatePanelActivityProcessJobFinished(int processId, int taskId);
    }
}
