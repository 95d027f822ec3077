/*
 * Gathers the data operations on panels. These cover looking panels up by id, account, account
 * identifier or resident code, and creating panels. They also change a panel's online, install and
 * endpoint state, keep status logs and activities, and read and set default devices and alert
 * thresholds. Panel ids can be listed within id ranges. Most calls take a panel id and some take
 * the account string instead; GetPanelAccountByCpId maps an id to its account.
 */
using System;
using System.Collections.Generic;
using LORRITOR.Zeus.Core.Model.Enums;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.ADL;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Reports;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// ADL panels' data.
    /// </summary>
    public interface IPanelsDataManagerAdl
    {
        IStepCountReportData GetStepCount(IStepCountReportFilter stepCountReportFilter);
        IPanelData GetPanelDataFromDb(int panelId);
        string GetPanelAccountByCpId(int panelId);
        void SavePanelStatusLog(int panelId, DateTime panelUtcTime, WeR.Infrastructure.Interfaces.AdlEventModel.IEHCP_CP_STATUS_INFO panelStatus);
        /// <summary>
        /// Both lookups return int?, so a caller must handle a null id before using it as a panel
        /// key.
        /// </summary>
        int? GetPanelIdByAccountIdentifier(string accountIdentifier);
        int? GetPanelIdByResidentCode(string residentCode);
        string GetAccountNumberByResident(int userId);
        string GetTimeZoneId(string timeZone);
        void AddPanelToEverguard(string accountNumber, string panelSerial, string panelType, LORRITOR.Zeus.Core.Model.Enums.PanelServicePackages panelServicePackage);
        bool IsPanelExists(string account);
        void CreatePanel(WeR.Infrastructure.Interfaces.AdlEventModel.ICorePanelInformation panelInfo);
        IPanelNotifiedState GetPanelNotifiedState(string account);
        /// <summary>
        /// Takes a start and end panel id; the overload below also bounds the result by an activity
        /// id range.
        /// </summary>
        IEnumerable<int> GetPanelIdsList(int startPanelId, int endPanelId);
        IEnumerable<int> GetPanelIdsListByActivitiesRange(int startPanelId, int endPanelId, int startActivityId, int endActivityId);
        void UpdatePanelActivityProcessJobFinished(int processId, int taskId);
        PanelServicePackages GetPanelServicePackage(int panelId);
        int GetOutOfHomeDurationFromConfigForTime(DateTime alertTime);
        IDeviceDetails GetDeviceDetails(int panelId, int deviceNumber, int deviceFamily);
        string GetDeviceLabelDefault(int deviceNumber);
        /// <summary>
        /// This pair reads and writes a panel's list of default devices, each an activity type with
        /// a label.
        /// </summary>
        List<IPanelDefaultInstallationData> GetPanelDefaultInstalltionData(int panelId);
        void SetPanelDefaultInstallationData(int panelId, List<IPanelDefaultInstallationData> panelDefaultInstallationData);
        void SetPanelDefaultAlertThresholds(int panelId);
        void ResetPanelAlertThresholds(int panelId);

        /// <summary>
        /// The panels of the range that are offline but not yet marked so.
        /// </summary>
        List<IPanelBaseDataAdl> GetPanelLogicalOnlineState(int startPanelId, int endPanelId);

        /// <summary>
        /// Overloaded so that the online state can be set from either a panel id or an account
        /// string.
        /// </summary>
        void SetPanelOnlineState(int panelId, bool isOnline);
        void SetPanelOnlineState(string account, bool isOnline);
        bool CanSendTzCommandToPanel(int panelId, int panelTimeZoneChangeInterval);
        void UpdatePanelInstallState(int panelId, AdlExpressInstallStatusEnum installStatus);
        void RemoveEndPointByPanelCommunicationModule(string account, PanelCommunicationModuleTypes communicationModuleType);
        /// <summary>
        /// Takes the whole module configuration, with its onboard, enabled and active module sets,
        /// rather than a single module type.
        /// </summary>
        void UpdateEndPointsByPanelCommunicationModule(string account, IPanelConfigurationCommunicationModule communicationModuleConfiguration);

        /// <summary>Keeps the panel's activities (e.g. the offline sweep's) in ActvtTbl; one without a date at <paramref name="panelTime"/>.</summary>
        void SaveActivities(int panelId, List<IActivitiesServerMessagePayloadSingleActivity> activities, DateTime panelTime);
    }
}
