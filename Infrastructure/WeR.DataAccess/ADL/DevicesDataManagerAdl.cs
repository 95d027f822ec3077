using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Entites.ADL;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Utilities.PhoneNumber;

namespace WeR.DataAccess.ADL
{
    public class DevicesDataManagerAdl : IDevicesDataManagerAdl
    {
        public IList<IDeviceAdl> GetDevices(string accountIdentifier, int panelId, AdlDevicesFilter filter = default) => throw new NotImplementedException();
        public IDeviceAdl GetDeviceByRowId(string deviceIdentifier, int panelId) => SqlDataAccess.QueryFirst(
            $"SELECT {DeviceColumns} FROM Devices d WHERE d.DeviceIdentifier = @DeviceIdentifier AND d.PanelId = @PanelId", ReadDevice,
            ("DeviceIdentifier", deviceIdentifier), ("PanelId", panelId));
        public IDeviceAdl GetDeviceByPanelDeviceNumberFamily(int panelId, int deviceFamily, int deviceRoomId) => throw new NotImplementedException();
        public string GetDeviceTypeFromActvtDevTbl(int deviceRoomId) => throw new NotImplementedException();
        public int GetMinDurationForActivityDevType(int panelId, string devicesXml) => throw new NotImplementedException();
        public bool PanelHasCombinedBathRoom(int panelId) => throw new NotImplementedException();
        public int GetDeviceIdByDeviceIdentifier(string deviceIdentifier) => throw new NotImplementedException();
        public void SaveDeviceAssociations(string accountIdentifier, IDeviceAdl device) => throw new NotImplementedException();
        /// <summary>Removes the account's device and its pairing with a mobile application.</summary>
        public void UnpairAndDeleteDevice(string account, IDeviceAdl device) => SqlDataAccess.Execute(
            "WITH device AS (SELECT d.Id FROM Devices d JOIN Panels p ON p.PanelId = d.PanelId WHERE p.AccountNumber = @Account AND d.DeviceIdentifier = @DeviceIdentifier), " +
            "unpaired AS (DELETE FROM DeviceMobilePairings WHERE InstallationDeviceId IN (SELECT Id FROM device)) " +
            "DELETE FROM Devices WHERE Id IN (SELECT Id FROM device)", ("Account", account), ("DeviceIdentifier", device.DeviceIdentifier));
        public void RemoveDeviceSessionToken(int deviceInstallationId) => throw new NotImplementedException();
        public void UpdateDeviceErrorHndlerId(int panelId, int activitySessionId, int deviceRoomId) => throw new NotImplementedException();
        public void AddDeviceStatusListFromAlertMessage(IAlertMsg alert) => throw new NotImplementedException();
        public bool IsPanelSupportDeviceSync(int panelId) =>
            SqlDataAccess.Scalar<bool>("SELECT SupportsDeviceSync FROM Panels WHERE PanelId = @PanelId", ("PanelId", panelId));
        /// <summary>Whether the account plan of the panel's account lets it register mobile devices.</summary>
        public bool IsPanelSupportEpa(int panelId) => SqlDataAccess.Scalar<bool>(
            "SELECT sp.SupportsEpa FROM Panels p JOIN Accounts a ON a.AccountNumber = p.AccountNumber JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId " +
            "WHERE p.PanelId = @PanelId", ("PanelId", panelId));
        public int? GetCurrentPanelInformationRecordId(int panelId) => throw new NotImplementedException();
        public void SavePanelInformationRecords(IPanelInformationRecords panelInformationRecords) => throw new NotImplementedException();
        public void SaveDevicesStatusInformation(IEHCP_DEVICES_STATUS_INFO_IT3 devicesStatus, string originalMessage, DateTime panelUtcTime, string account) => throw new NotImplementedException();
        public IPanelDeviceNotifiedRow GetLastPanelDeviceNotifiedRow(string deviceIdentifier, int ehcpEvent) => throw new NotImplementedException();
        public void SetPanelDeviceNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status, DateTime? alertSentUtc) => throw new NotImplementedException();
        public IPanelDeviceNotifiedRow GetLastMobileApplicationNotifiedRow(string deviceIdentifier, int ehcpEvent) => throw new NotImplementedException();
        public void SetMobileApplicationNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status) => throw new NotImplementedException();
        /// <summary>The paired devices of the range still marked online whose last keep-alive is older than the system parameter
        /// PanelOfflineAdl/Default/PairedDeviceOfflineAfterMinutes.</summary>
        public List<IPairedDeviceNotificationState> GetPairedDevicesWithOfflineState(int startPanelId, int endPanelId)
        {
            new SystemParametersDataAccess().Load(new SystemParameterKey("PairedDeviceOfflineAfterMinutes", "PanelOfflineAdl"), out int minutes);
            return SqlDataAccess.Query<IPairedDeviceNotificationState>(
                "SELECT s.PanelDeviceNotificationStateId, s.PanelId, p.AccountNumber, s.DeviceIdentifier FROM PanelDeviceNotificationStates s JOIN Panels p ON p.PanelId = s.PanelId " +
                "WHERE s.PanelId BETWEEN @StartPanelId AND @EndPanelId AND s.IsOnline AND s.LastKeepAliveUtc < now() AT TIME ZONE 'utc' - make_interval(mins => @Minutes) " +
                "ORDER BY s.PanelDeviceNotificationStateId",
                r => new PairedDeviceNotificationState
                {
                    PanelDeviceNotificationStateId = r.Value<int>("PanelDeviceNotificationStateId"),
                    PanelId = r.Value<int>("PanelId"),
                    Account = r.Value<string>("AccountNumber"),
                    DeviceIdentifier = r.Value<string>("DeviceIdentifier")
                }, ("StartPanelId", startPanelId), ("EndPanelId", endPanelId), ("Minutes", minutes));
        }
        /// <summary>Marks the paired devices offline, their panels told at the time.</summary>
        public void SetPairedDeviceOnlineState(List<int> panelDeviceNotificationStateIds, DateTime utcTime) => SqlDataAccess.Execute(
            "UPDATE PanelDeviceNotificationStates SET IsOnline = false, StateUpdatedUtc = @UtcTime WHERE PanelDeviceNotificationStateId = ANY(@Ids)",
            ("UtcTime", utcTime), ("Ids", panelDeviceNotificationStateIds.ToArray()));
        /// <summary>The device of the serial, its panel and account, the panel's resident, the device's pairing with a mobile
        /// application if any, and the database's time; null when there is no such device.</summary>
        public IExtendedDeviceWithRegistrationData GetDeviceWithRegistrationData(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType)
        {
            return SqlDataAccess.QueryFirst(
                $"SELECT {DeviceColumns}, p.AccountNumber, {AdlUserDataAccess.UserColumns}, m.Id AS PairingId, m.MobileApplicationId, m.MobilePhoneNumber, " +
                "a.ApplicationType, a.DeviceIdentifier AS ClientDeviceIdentifier, now() AT TIME ZONE 'utc' AS CurrentDbServerUtcTime " +
                "FROM Devices d JOIN Panels p ON p.PanelId = d.PanelId " +
                "LEFT JOIN (PanelUsers pu JOIN Users u ON u.UserId = pu.UserId AND u.Role = 'Resident') ON pu.PanelId = p.PanelId " +
                "LEFT JOIN DeviceMobilePairings m ON m.InstallationDeviceId = d.Id LEFT JOIN MobileApplications a ON a.Id = m.MobileApplicationId " +
                "WHERE d.Serial = @Serial AND d.HardwareType = @HardwareType",
                r =>
                {
                    var result = IocManager.Instance.Resolve<IExtendedDeviceWithRegistrationData>();
                    result.Device = ReadDevice(r);
                    result.PanelId = r.Value<int>("PanelId");
                    result.Account = r.Value<string>("AccountNumber");
                    result.User = r.Value<int?>("UserId") == null ? null : AdlUserDataAccess.ReadUser(r);
                    result.RegistrationProcessStart = result.Device.RegistrationProcessStartUtc;
                    result.CurrentDbServerUtcTime = r.Value<DateTime>("CurrentDbServerUtcTime");
                    if (r.Value<int?>("PairingId") != null)
                    {
                        var pairing = IocManager.Instance.Resolve<IDeviceMobilePairing>();
                        pairing.Id = r.Value<int>("PairingId");
                        pairing.MobileApplicationId = r.Value<int>("MobileApplicationId");
                        pairing.InstalltionDeviceId = result.Device.Id;
                        pairing.DeviceSerialNumber = result.Device.Serial;
                        pairing.DeviceLabel = result.Device.Label;
                        pairing.PanelId = result.PanelId;
                        pairing.ClientApplicationType = r.Value<string>("ApplicationType");
                        pairing.DeviceIdentifier = pairing.ClientDeviceIdentifier = r.Value<string>("ClientDeviceIdentifier");
                        pairing.MobilePhoneNumber = PhoneValidation.CreateMobilePhoneNumberDtoFromString(r.Value<string>("MobilePhoneNumber"));
                        result.MobilePairing = pairing;
                    }
                    return result;
                }, ("Serial", serialNumber), ("HardwareType", hardwareDeviceType));
        }
        public IMobileApplicationPushData GetMobileApplicationPushData(string applicationType, string deviceIdentifier)
        {
            return SqlDataAccess.QueryFirst(
                "SELECT Id, UserId, PanelId, ApplicationType, DeviceIdentifier, DeviceLabel, CreatedUtc, UpdatedUtc FROM MobileApplications " +
                "WHERE ApplicationType = @ApplicationType AND DeviceIdentifier = @DeviceIdentifier",
                r =>
                {
                    var application = IocManager.Instance.Resolve<IMobileApplicationPushData>();
                    application.Id = r.Value<int>("Id");
                    application.UserId = r.Value<int>("UserId");
                    application.PanelId = r.Value<int>("PanelId");
                    application.ApplicationType = r.Value<string>("ApplicationType");
                    application.DeviceIdentifier = r.Value<string>("DeviceIdentifier");
                    application.DeviceLabel = r.Value<string>("DeviceLabel");
                    application.CreatedUtc = r.Value<DateTime>("CreatedUtc");
                    application.UpdatedUtc = r.Value<DateTime>("UpdatedUtc");
                    return application;
                }, ("ApplicationType", applicationType), ("DeviceIdentifier", deviceIdentifier));
        }
        public IList<IMobileApplicationPushData> GetMobileApplicationsPushData(string applicationId, PushTypes pushType, int startPanelId, int endPanelId) => throw new NotImplementedException();
        public List<IMobileApplicationPushDataWithUserData> GetMobileApplicationsPushDataWithUsersForPanel(int panelId) => throw new NotImplementedException();
        public string GetMobileApplicationPhoneNumberByMobileId(string mobileApplicationId) => throw new NotImplementedException();
        public string GetMobileApplicationPhoneNumberForPairedDevice(int deviceId) => throw new NotImplementedException();
        public bool IsMobilePhoneRegistered(string mobilePhoneNumber) => throw new NotImplementedException();
        /// <summary>Saves the mobile application and pairs it with the device (Devices.Id) instead of the device's old pairing.</summary>
        public void SaveMobileApplicationData(IMobileApplicationPushData applicationPushData, int deviceId, IDeviceMobilePairing oldMobilePairingDevice, MobilePhoneNumberDto mobilePhoneNumber)
        {
            SqlDataAccess.Execute(
                "WITH application AS (INSERT INTO MobileApplications (UserId, PanelId, ApplicationType, DeviceIdentifier, DeviceLabel, CreatedUtc, UpdatedUtc) " +
                "VALUES (@UserId, @PanelId, @ApplicationType, @DeviceIdentifier, @DeviceLabel, @CreatedUtc, @UpdatedUtc) ON CONFLICT (ApplicationType, DeviceIdentifier) DO UPDATE " +
                "SET UserId = excluded.UserId, PanelId = excluded.PanelId, DeviceLabel = excluded.DeviceLabel, UpdatedUtc = excluded.UpdatedUtc RETURNING Id) " +
                "INSERT INTO DeviceMobilePairings (MobileApplicationId, InstallationDeviceId, MobilePhoneNumber) SELECT Id, @DeviceId, @MobilePhoneNumber FROM application " +
                "ON CONFLICT (InstallationDeviceId) DO UPDATE SET MobileApplicationId = excluded.MobileApplicationId, MobilePhoneNumber = excluded.MobilePhoneNumber",
                ("UserId", applicationPushData.UserId), ("PanelId", applicationPushData.PanelId), ("ApplicationType", applicationPushData.ApplicationType),
                ("DeviceIdentifier", applicationPushData.DeviceIdentifier), ("DeviceLabel", applicationPushData.DeviceLabel), ("CreatedUtc", applicationPushData.CreatedUtc),
                ("UpdatedUtc", applicationPushData.UpdatedUtc), ("DeviceId", deviceId), ("MobilePhoneNumber", (object)mobilePhoneNumber?.E164FormatNumber ?? DBNull.Value));
        }
        /// <summary>The phone number of the mobile application paired with the device.</summary>
        public string GetUserMobileAppByDeviceId(IDeviceAdl device) => SqlDataAccess.Scalar<string>(
            "SELECT m.MobilePhoneNumber FROM DeviceMobilePairings m JOIN Devices d ON d.Id = m.InstallationDeviceId WHERE d.DeviceIdentifier = @DeviceIdentifier",
            ("DeviceIdentifier", device.DeviceIdentifier));
        /// <summary>The phone numbers of the devices paired with the user's mobile applications.</summary>
        public List<string> GetMobilePhoneNumbersInLocalFormat(int userId) => SqlDataAccess.Query(
            "SELECT m.MobilePhoneNumber FROM DeviceMobilePairings m JOIN MobileApplications a ON a.Id = m.MobileApplicationId " +
            "WHERE a.UserId = @UserId AND m.MobilePhoneNumber IS NOT NULL ORDER BY m.Id", r => r.Value<string>("MobilePhoneNumber"), ("UserId", userId));
        public List<string> GetMobilePhoneNumbersInLocalFormat(string accountIdentifier) => throw new NotImplementedException();
        public bool CheckDeviceSerialExists(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType, int? userId = default) => throw new NotImplementedException();
        /// <summary>Gives the devices paired with the user's mobile applications the phone number.</summary>
        public void UpdateMobileApplicationDetails(MobilePhoneNumberDto mobilePhoneNumber, IBaseAdlUser user) => SqlDataAccess.Execute(
            "UPDATE DeviceMobilePairings SET MobilePhoneNumber = @MobilePhoneNumber WHERE MobileApplicationId IN (SELECT Id FROM MobileApplications WHERE UserId = @UserId)",
            ("MobilePhoneNumber", mobilePhoneNumber.E164FormatNumber), ("UserId", user.UserId));
        public string GetPairedDeviceIdentifierByMobilePhoneNumber(MobilePhoneNumberDto mobilePhoneNumber, string account) => SqlDataAccess.Scalar<string>(
            "SELECT d.DeviceIdentifier FROM DeviceMobilePairings m JOIN Devices d ON d.Id = m.InstallationDeviceId JOIN Panels p ON p.PanelId = d.PanelId " +
            "WHERE m.MobilePhoneNumber = @MobilePhoneNumber AND p.AccountNumber = @Account", ("MobilePhoneNumber", mobilePhoneNumber.E164FormatNumber), ("Account", account));

        private const string DeviceColumns = "d.Id, d.PanelId, d.DeviceId, d.DeviceFamily, d.DeviceIdentifier, d.Serial, d.ActivityType, d.Label, d.IsCamera, d.HardwareType, " +
                                             "d.CreatedUtc, d.UpdatedUtc, d.RegistrationProcessStartUtc";

        private static IDeviceAdl ReadDevice(SqlDataReader r)
        {
            var device = IocManager.Instance.Resolve<IDeviceAdl>();
            device.Id = r.Value<int>("Id");
            device.DeviceId = r.Value<int>("DeviceId");
            device.DeviceFamily = r.Value<int>("DeviceFamily");
            device.DeviceIdentifier = r.Value<string>("DeviceIdentifier");
            device.Serial = r.Value<string>("Serial");
            device.ActivityType = r.Value<ActvtTypes>("ActivityType");
            device.Label = r.Value<string>("Label");
            device.IsCamera = r.Value<bool>("IsCamera");
            device.HardwareType = r.Value<AdlHardwareDeviceTypeEnum?>("HardwareType");
            device.CreatedUtc = r.Value<DateTime>("CreatedUtc");
            device.UpdatedUtc = r.Value<DateTime>("UpdatedUtc");
            device.RegistrationProcessStartUtc = r.Value<DateTime?>("RegistrationProcessStartUtc") ?? DateTime.MinValue;
            return device;
        }
    }
}
