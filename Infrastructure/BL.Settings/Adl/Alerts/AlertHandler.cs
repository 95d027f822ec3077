/*
 * Writes one row per panel alert into AlertRtProc through SqlDataAccess.Execute, passing every
 * value as a named parameter rather than placing it in the SQL text. Each of the fourteen
 * arguments goes to one column in the same order. The panel and server times arrive both local and
 * UTC as separate arguments, and none is converted here.
 */
using System;
using WeR.DataAccess;
using WeR.Infrastructure.Interfaces.Alerts;

namespace BL.Settings.Adl.Alerts
{
    /// <summary>
    /// Holds no state; each call makes exactly one insert and returns nothing.
    /// </summary>
    public class AlertHandler : IAlertHandler
    {
        /// <summary>Records a panel alert (RT-proc) as it came in.</summary>
        public void AddAlertRtProc(int iCpId, int iDevId, DateTime panelTime, DateTime serverTime, string iType, int iParam1, int iParam2, int iParam3, int iParam4, int iParam5, int iState, string originalMsg, DateTime panelUtcTime, DateTime serverUtcTime) =>
            SqlDataAccess.Execute(
                "INSERT INTO AlertRtProc (iCpId, iDevId, PanelTime, ServerTime, iType, iParam1, iParam2, iParam3, iParam4, iParam5, iState, OriginalMsg, PanelUtcTime, ServerUtcTime) " +
                "VALUES (@CpId, @DevId, @PanelTime, @ServerTime, @Type, @P1, @P2, @P3, @P4, @P5, @State, @OriginalMsg, @PanelUtcTime, @ServerUtcTime)",
                ("CpId", iCpId), ("DevId", iDevId), ("PanelTime", panelTime), ("ServerTime", serverTime), ("Type", iType), ("P1", iParam1), ("P2", iParam2),
                ("P3", iParam3), ("P4", iParam4), ("P5", iParam5), ("State", iState), ("OriginalMsg", originalMsg), ("PanelUtcTime", panelUtcTime), ("ServerUtcTime", serverUtcTime));
    }
}
