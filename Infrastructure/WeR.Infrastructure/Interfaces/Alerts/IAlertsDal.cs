/*
 * Declares the alert table's operations that AlertsDal implements: finding a panel's handling
 * session, inserting alerts, saving manual alerts, and finding and updating an alert by its raw
 * event id.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// The alerts' table.
    /// </summary>
    public interface IAlertsDal
    {
        /// <summary>
        /// Returns 0 when no alert of the panel matches the appended filter.
        /// </summary>
        int GetIdFromActvtAlrtStsTblWithAlrtHndlrIdHasValue(int panelId, string filter);

        int AddNewAlert(int iCpId, eAlertGroupType eAlrtGroupType, int alertState, DateTime alerttDateTime, string sAlrtInfo,
            string alertMessage, int alertHandlerSessionId, int subStsId, string sPrm1, string sPrm2, string sPrm3, EHCP_EVENT? ehcpEvent, DateTime panelUtcTime,
            DateTime panelTime, DateTime serverTime, DateTime serverUtcTime, Guid alertRawId, E_AlertType eAlrtSubType, int ruleId,
            IAlertAttributeCollection alertAttributeCollection, DEVICE_TYPE? baseDeviceType);

        void SaveManualAlert(int panelId, ManualAlertType alertType, string alertText, AlertStates alertState, string param1, string param2,
            int installId, IAlertMsg alertMsg);

        /// <summary>
        /// Null when no alert carries this raw id.
        /// </summary>
        int? GetAlertIdByRawId(Guid alertRawId);

        bool UpdateAlertAttributes(int alertId, IAlertAttributeCollection alertAttributeCollection);
    }
}
