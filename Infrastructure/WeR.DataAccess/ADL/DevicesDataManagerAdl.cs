using System;
using System.Collections.Generic;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Utilities.PhoneNumber;

namespace WeR.DataAccess.ADL
{
    public class DevicesDataManagerAdl : IDevicesDataManagerAdl
    {
        public IList<IDeviceAdl> GetDevices(string accountIdentifier, int panelId, AdlDevicesFilter filter = default) => throw new NotImplementedException();
        public IDeviceAdl GetDeviceByRowId(string deviceIdentifier, int panelId) => throw new NotImplementedException();
        public IDeviceAdl GetDeviceByPanelDeviceNumberFamily(int panelId, int deviceFamily, int deviceRoomId) => throw new NotImplementedException();
        public string GetDeviceTypeFromActvtDevTbl(int deviceRoomId) => throw new NotImplementedException();
        public int GetMinDurationForActivityDevType(int panelId, string devicesXml) => throw new NotImplementedException();
        public bool PanelHasCombinedBathRoom(int panelId) => throw new NotImplementedException();
        public int GetDeviceIdByDeviceIdentifier(string deviceIdentifier) => throw new NotImplementedException();
        public void SaveDeviceAssociations(string accountIdentifier, IDeviceAdl device) => throw new NotImplementedException();
        public void UnpairAndDeleteDevice(string account, IDeviceAdl device) => throw new NotImplementedException();
        public void RemoveDeviceSessionToken(int deviceInstallationId) => throw new NotImplementedException();
        public void UpdateDeviceErrorHndlerId(int panelId, int activitySessionId, int deviceRoomId) => throw new NotImplementedException();
        public void AddDeviceStatusListFromAlertMessage(IAlertMsg alert) => throw new NotImplementedException();
        public bool IsPanelSupportDeviceSync(int panelId) => throw new NotImplementedException();
        public bool IsPanelSupportEpa(int panelId) => throw new NotImplementedException();
        public int? GetCurrentPanelInformationRecordId(int panelId) => throw new NotImplementedException();
        public void SavePanelInformationRecords(IPanelInformationRecords panelInformationRecords) => throw new NotImplementedException();
        public void SaveDevicesStatusInformation(IEHCP_DEVICES_STATUS_INFO_IT3 devicesStatus, string originalMessage, DateTime panelUtcTime, string account) => throw new NotImplementedException();
        public IPanelDeviceNotifiedRow GetLastPanelDeviceNotifiedRow(string deviceIdentifier, int ehcpEvent) => throw new NotImplementedException();
        public void SetPanelDeviceNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status, DateTime? alertSentUtc) => throw new NotImplementedException();
        public IPanelDeviceNotifiedRow GetLastMobileApplicationNotifiedRow(string deviceIdentifier, int ehcpEvent) => throw new NotImplementedException();
        public void SetMobileApplicationNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status) => throw new NotImplementedException();
        public List<IPairedDeviceNotificationState> GetPairedDevicesWithOfflineState(int startPanelId, int endPanelId) => throw new NotImplementedException();
        public void SetPairedDeviceOnlineState(List<int> panelDeviceNotificationStateIds, DateTime utcTime) => throw new NotImplementedException();
        public IExtendedDeviceWithRegistrationData GetDeviceWithRegistrationData(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType) => throw new NotImplementedException();
        public IMobileApplicationPushData GetMobileApplicationPushData(string applicationType, string deviceIdentifier) => throw new NotImplementedException();
        public IList<IMobileApplicationPushData> GetMobileApplicationsPushData(string applicationId, PushTypes pushType, int startPanelId, int endPanelId) => throw new NotImplementedException();
        public List<IMobileApplicationPushDataWithUserData> GetMobileApplicationsPushDataWithUsersForPanel(int panelId) => throw new NotImplementedException();
        public string GetMobileApplicationPhoneNumberByMobileId(string mobileApplicationId) => throw new NotImplementedException();
        public string GetMobileApplicationPhoneNumberForPairedDevice(int deviceId)
        {
            return SqlDataAccess.Scalar<string>("SELECT MobilePhone FROM Devices WHERE Id = @Id", ("Id", deviceId));
        }
        public bool IsMobilePhoneRegistered(string mobilePhoneNumber)
        {
            return SqlDataAccess.Scalar<bool>("SELECT EXISTS (SELECT 1 FROM Devices WHERE MobilePhone = @Phone)", ("Phone", mobilePhoneNumber));
        }
        public void SaveMobileApplicationData(IMobileApplicationPushData applicationPushData, int deviceId, IDeviceMobilePairing oldMobilePairingDevice, MobilePhoneNumberDto mobilePhoneNumber) => throw new NotImplementedException();
        public string GetUserMobileAppByDeviceId(IDeviceAdl device) => throw new NotImplementedException();
        public List<string> GetMobilePhoneNumbersInLocalFormat(int userId) => throw new NotImplementedException();
        /// <summary>The phone numbers of the account's paired mobile devices, in national format.</summary>
        public List<string> GetMobilePhoneNumbersInLocalFormat(string accountIdentifier)
        {
            return SqlDataAccess.Query("SELECT d.MobilePhone FROM Devices d JOIN Panels p ON p.PanelId = d.PanelId WHERE p.AccountNumber = @Account AND d.MobilePhone IS NOT NULL ORDER BY d.Id",
                r => PhoneValidation.GetPhoneNumberInNationalFormat(r.Value<string>("MobilePhone")), ("Account", accountIdentifier));
        }
        /// <summary>Whether a device of the serial and hardware type is saved (with a user: on one of that user's panels).</summary>
        public bool CheckDeviceSerialExists(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType, int? userId = default)
        {
            return SqlDataAccess.Scalar<bool>(
                "SELECT EXISTS (SELECT 1 FROM Devices d WHERE d.Serial = @Serial AND d.HardwareType = @HardwareType " +
                "AND (@UserId::int IS NULL OR d.PanelId IN (SELECT PanelId FROM PanelUsers WHERE UserId = @UserId::int)))",
                ("Serial", serialNumber), ("HardwareType", hardwareDeviceType), ("UserId", userId));
        }
        public void UpdateMobileApplicationDetails(MobilePhoneNumberDto mobilePhoneNumber, IBaseAdlUser user) => throw new NotImplementedException();
        public string GetPairedDeviceIdentifierByMobilePhoneNumber(MobilePhoneNumberDto mobilePhoneNumber, string account) => throw new NotImplementedException();
    }
}
