using System;
using WeR.DataAccess;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.PanelDetections.OutOfHome
{
    /// <summary>
    /// A resident's periods out of home as the panel tells them, kept (in panel time) with the presence periods of
    /// ActvtUsrPrsnceTbl (bIsAtHome 0); a period without an end is the one going on.
    /// </summary>
    public class OutOfHomeHandler : IOutOfHomeHanlder
    {
        /// <summary>Opens a period out of home from when the resident left, unless one is open.</summary>
        public void HandleOutOfHomeStart(int panelId, int deviceNumber, DateTime panelTime, DateTime panelUtcTime, bool fromPanel, int timeSinceLeftHomeMinutes) =>
            SqlDataAccess.Execute(
                "INSERT INTO ActvtUsrPrsnceTbl (CpId, PrsnceTimeDate, bIsAtHome) SELECT @PanelId, @Left, 0 " +
                "WHERE NOT EXISTS (SELECT 1 FROM ActvtUsrPrsnceTbl WHERE CpId = @PanelId AND bIsAtHome = 0 AND EndTimeDate IS NULL)",
                ("PanelId", panelId), ("Left", panelTime.AddMinutes(-timeSinceLeftHomeMinutes)));

        /// <summary>Ends the open period out of home, or records the whole period when none was open.</summary>
        public void HandleOutOfHomeEnd(int panelId, bool sendNotification, DateTime panelTime, DateTime panelUtcTime, int timeSinceLeftHomeMinutes, bool fromPanel, int offsetFromUtc) =>
            SqlDataAccess.Execute(
                "WITH ended AS (UPDATE ActvtUsrPrsnceTbl SET EndTimeDate = @Time WHERE CpId = @PanelId AND bIsAtHome = 0 AND EndTimeDate IS NULL RETURNING 1) " +
                "INSERT INTO ActvtUsrPrsnceTbl (CpId, PrsnceTimeDate, EndTimeDate, bIsAtHome) SELECT @PanelId, @Left, @Time, 0 WHERE NOT EXISTS (SELECT 1 FROM ended)",
                ("PanelId", panelId), ("Time", panelTime), ("Left", panelTime.AddMinutes(-timeSinceLeftHomeMinutes)));

        /// <summary>The panel is sent its out-of-home timer when a period out of home starts, not again while it lasts.</summary>
        public bool ShouldSendOutOfHomeConfigCommand(int panelId) => SqlDataAccess.Scalar<bool>(
            "SELECT NOT EXISTS (SELECT 1 FROM ActvtUsrPrsnceTbl WHERE CpId = @PanelId AND bIsAtHome = 0 AND EndTimeDate IS NULL)", ("PanelId", panelId));
    }
}
