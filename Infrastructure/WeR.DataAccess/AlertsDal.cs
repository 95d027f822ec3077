/*
 * Keeps the alert records of ActvtAlrtStsTbl and ManualAlerts through SqlDataAccess, passing each
 * value as a named parameter except the caller's filter text, which is appended to the SQL as
 * given. A caller can look up the handling session of a panel's latest matching alert, insert an
 * alert and get its generated id back, save a manual alert, or find the first alert recorded for a
 * panel event's raw id and then replace that alert's attributes. Enum values are stored partly by
 * name (ToString) and partly as the enum itself, so a column's form depends on which of the two
 * its parameter uses.
 */
using System;
using Newtonsoft.Json;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;

namespace WeR.DataAccess
{
    /// <summary>
    /// AddNewAlert turns a null attribute collection into a null parameter and any other into its
    /// Json.NET text, while UpdateAlertAttributes serializes whatever it is given; the nullable
    /// event and device type become null or their names. The lookups order by iAlertStatusId, the
    /// id the insert returns, so DESC LIMIT 1 picks the newest matching row and the ascending LIMIT
    /// 1 the oldest.
    /// </summary>
    public class AlertsDal : IAlertsDal
    {
        /// <summary>
        /// The handling session of the panel's latest alert whose state is below <paramref name="filter"/>, the caller's condition: a state
        /// and the alert groups it takes, e.g. "3 AND ([iAlertTypeId] =4)", built from numbers; 0 when none.
        /// </summary>
        public int GetIdFromActvtAlrtStsTblWithAlrtHndlrIdHasValue(int panelId, string filter) => SqlDataAccess.Scalar<int>(
            "SELECT iAlrtHndlrId FROM ActvtAlrtStsTbl WHERE iCpId = @PanelId AND iAlrtHndlrId IS NOT NULL AND iAlertStstus < " + filter +
            " ORDER BY iAlertStatusId DESC LIMIT 1", ("PanelId", panelId));

        /// <summary>Saves the alert; its id.</summary>
        public int AddNewAlert(int iCpId, eAlertGroupType eAlrtGroupType, int alertState, DateTime alerttDateTime, string sAlrtInfo, string alertMessage, int alertHandlerSessionId, int subStsId, string sPrm1, string sPrm2, string sPrm3, EHCP_EVENT? ehcpEvent, DateTime panelUtcTime, DateTime panelTime, DateTime serverTime, DateTime serverUtcTime, Guid alertRawId, E_AlertType eAlrtSubType, int ruleId, IAlertAttributeCollection alertAttributeCollection, DEVICE_TYPE? baseDeviceType) =>
            SqlDataAccess.Scalar<int>(
                "INSERT INTO ActvtAlrtStsTbl (iCpId, iAlertTypeId, iAlertStstus, dStatusDateTime, sAlrtInfo, sAlrt, iAlrtHndlrId, iSubStsId, sPrm1, sPrm2, sPrm3, EhcpEvent, " +
                "PanelUtcTime, PanelTime, ServerTime, ServerUtcTime, AlertRawId, iAlertSubType, iRuleId, AlertAttributes, BaseDeviceType) VALUES (@PanelId, @Group, @State, @Time, " +
                "@Info, @Message, @HandlerId, @SubStsId, @Prm1, @Prm2, @Prm3, @EhcpEvent, @PanelUtcTime, @PanelTime, @ServerTime, @ServerUtcTime, @AlertRawId, @SubType, @RuleId, " +
                "@Attributes, @DeviceType) RETURNING iAlertStatusId",
                ("PanelId", iCpId), ("Group", eAlrtGroupType), ("State", alertState), ("Time", alerttDateTime), ("Info", sAlrtInfo), ("Message", alertMessage),
                ("HandlerId", alertHandlerSessionId), ("SubStsId", subStsId), ("Prm1", sPrm1), ("Prm2", sPrm2), ("Prm3", sPrm3), ("EhcpEvent", ehcpEvent?.ToString()),
                ("PanelUtcTime", panelUtcTime), ("PanelTime", panelTime), ("ServerTime", serverTime), ("ServerUtcTime", serverUtcTime), ("AlertRawId", alertRawId),
                ("SubType", eAlrtSubType.ToString()), ("RuleId", ruleId), ("Attributes", alertAttributeCollection == null ? null : JsonConvert.SerializeObject(alertAttributeCollection)),
                ("DeviceType", baseDeviceType?.ToString()));

        /// <summary>
        /// Writes a manual alert without returning an id; the raw id and both panel times are read
        /// from alertMsg, so alertMsg must not be null, and the type goes in by name while the
        /// state is passed as the enum.
        /// </summary>
        public void SaveManualAlert(int panelId, ManualAlertType alertType, string alertText, AlertStates alertState, string param1, string param2, int installId, IAlertMsg alertMsg) =>
            SqlDataAccess.Execute(
                "INSERT INTO ManualAlerts (PanelId, AlertType, AlertText, AlertState, Param1, Param2, InstallId, AlertRawId, PanelTime, PanelUtcTime) " +
                "VALUES (@PanelId, @AlertType, @AlertText, @AlertState, @Param1, @Param2, @InstallId, @AlertRawId, @PanelTime, @PanelUtcTime)",
                ("PanelId", panelId), ("AlertType", alertType.ToString()), ("AlertText", alertText), ("AlertState", alertState), ("Param1", param1), ("Param2", param2),
                ("InstallId", installId), ("AlertRawId", alertMsg.AlertRawId), ("PanelTime", alertMsg.PanelTime), ("PanelUtcTime", alertMsg.PanelUtcTime));

        /// <summary>The alert recorded from the panel alert of the raw id; null when none was.</summary>
        public int? GetAlertIdByRawId(Guid alertRawId) => SqlDataAccess.Scalar<int?>(
            "SELECT iAlertStatusId FROM ActvtAlrtStsTbl WHERE AlertRawId = @AlertRawId ORDER BY iAlertStatusId LIMIT 1", ("AlertRawId", alertRawId));

        /// <summary>Gives the alert the attributes instead of its own; whether there is such an alert.</summary>
        public bool UpdateAlertAttributes(int alertId, IAlertAttributeCollection alertAttributeCollection) => SqlDataAccess.Execute(
            "UPDATE ActvtAlrtStsTbl SET AlertAttributes = @Attributes WHERE iAlertStatusId = @AlertId",
            ("Attributes", JsonConvert.SerializeObject(alertAttributeCollection)), ("AlertId", alertId)) > 0;
    }
}
