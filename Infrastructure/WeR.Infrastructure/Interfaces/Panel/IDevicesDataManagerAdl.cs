/*
 * Declares the data access for ADL devices and the mobile applications paired with them, keyed by
 * panel id, account identifier, device identifier or serial number. Notification bookkeeping comes
 * in read and write pairs: the last notified row of a device or mobile application is read per
 * event, and a sent notification is written with its sequence, text and status. Batch readers work
 * over the panels between a start and an end panel id. Push data is read per application and
 * device, per panel range, or with user data for one panel.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// ADL devices' data: devices, associations, pairing with mobile applications, push registrations.
    /// </summary>
    public interface IDevicesDataManagerAdl
    {
        /// <summary>
        /// The filter defaults to null, so callers may omit it.
        /// </summary>
        IList<IDeviceAdl> GetDevices(string accountIdentifier, int panelId, AdlDevicesFilter filter = null);
        IDeviceAdl GetDeviceByRowId(string deviceIdentifier, int panelId);
        /// <summary>
        /// Finds a device by panel, device family and room id together rather than by its
        /// identifier.
        /// </summary>
        IDeviceAdl GetDeviceByPanelDeviceNumberFamily(int panelId, int deviceFamily, int deviceRoomId);
        string GetDeviceTypeFromActvtDevTbl(int deviceRoomId);
        int GetMinDurationForActivityDevType(int panelId, string activityDevType);
        bool PanelHasCombinedBathRoom(int panelId);
        int GetDeviceIdByDeviceIdentifier(string deviceIdentifier);
        void SaveDeviceAssociations(string accountIdentifier, IDeviceAdl device);
        /// <summary>
        /// Takes the account and the device and returns an IDeviceAdl.
        /// </summary>
        IDeviceAdl UnpairAndDeleteDevice(string account, IDeviceAdl device);
        void RemoveDeviceSessionToken(int deviceInstallationId);
        void UpdateDeviceErrorHndlerId(int panelId, int activitySessionId, int deviceRoomId);
        void AddDeviceStatusListFromAlertMessage(IAlertMsg alert);
        bool IsPanelSupportDeviceSync(int panelId);
        bool IsPanelSupportEpa(int panelId);
        int? GetCurrentPanelInformationRecordId(int panelId);
        void SavePanelInformationRecords(WeR.Infrastructure.Interfaces.PanelInformation.IPanelInformationRecords panelInformationRecords);
        /// <summary>
        /// Takes the parsed status with the original message text, the panel's UTC time and the
        /// account.
        /// </summary>
        void SaveDevicesStatusInformation(IEHCP_DEVICES_STATUS_INFO_IT3 devicesStatus, string originalMessage, DateTime panelUtcTime, string account);
        /// <summary>
        /// Takes the event as an int, while SetPanelDeviceNotificationSent takes it as EHCP_EVENT.
        /// </summary>
        IPanelDeviceNotifiedRow GetLastPanelDeviceNotifiedRow(string deviceIdentifier, int ehcpEvent);
        void SetPanelDeviceNotificationSent(string deviceIdentifier, WeR.Infrastructure.Enums.AdlEventModel.EHCP_EVENT ehcpEvent, long sequence, string alertText, string status, DateTime? eventUtc);
        /// <summary>
        /// Same read and write pair as for panel devices, but its setter takes no event time.
        /// </summary>
        IPanelDeviceNotifiedRow GetLastMobileApplicationNotifiedRow(string deviceIdentifier, int ehcpEvent);
        void SetMobileApplicationNotificationSent(string deviceIdentifier, WeR.Infrastructure.Enums.AdlEventModel.EHCP_EVENT ehcpEvent, long sequence, string alertText, string status);

        /// <summary>
        /// The paired devices of the panel range that went offline and whose panels are not yet told.
        /// </summary>
        List<IPairedDeviceNotificationState> GetPairedDevicesWithOfflineState(int startPanelId, int endPanelId);

        /// <summary>
        /// One call takes many notification-state ids with a single UTC time, ids of the kind
        /// PanelDeviceNotificationStateId holds.
        /// </summary>
        void SetPairedDeviceOnlineState(List<int> panelDeviceNotificationStateIds, DateTime utcTime);
        IExtendedDeviceWithRegistrationData GetDeviceWithRegistrationData(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType);
        IMobileApplicationPushData GetMobileApplicationPushData(string applicationType, string deviceIdentifier);
        /// <summary>
        /// Reads push data of one application id and push type across the panel range from
        /// startPanelId to endPanelId.
        /// </summary>
        IList<IMobileApplicationPushData> GetMobileApplicationsPushData(string applicationId, PushTypes pushType, int startPanelId, int endPanelId);
        List<IMobileApplicationPushDataWithUserData> GetMobileApplicationsPushDataWithUsersForPanel(int panelId);
        string GetMobileApplicationPhoneNumberByMobileId(string mobileApplicationId);
        string GetMobileApplicationPhoneNumberForPairedDevice(int deviceId);
        bool IsMobilePhoneRegistered(string mobilePhoneNumber);
        /// <summary>
        /// Takes the device's previous pairing along with the new push data and phone number.
        /// </summary>
        void SaveMobileApplicationData(IMobileApplicationPushData applicationPushData, int deviceId, IDeviceMobilePairing oldMobilePairingDevice, MobilePhoneNumberDto mobilePhoneNumber);
        string GetUserMobileAppByDeviceId(IDeviceAdl device);
        /// <summary>
        /// The two overloads read phone numbers either by user id or by account identifier.
        /// </summary>
        List<string> GetMobilePhoneNumbersInLocalFormat(int userId);
        List<string> GetMobilePhoneNumbersInLocalFormat(string accountIdentifier);
        /// <summary>
        /// userId is optional and defaults to null.
        /// </summary>
        bool CheckDeviceSerialExists(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType, int? userId = null);
        void UpdateMobileApplicationDetails(MobilePhoneNumberDto mobilePhoneNumber, IBaseAdlUser user);
        /// <summary>
        /// Finds the paired device by phone number within one account and returns its identifier
        /// string.
        /// </summary>
        string GetPairedDeviceIdentifierByMobilePhoneNumber(MobilePhoneNumberDto mobilePhoneNumber, string account);
    }
}
