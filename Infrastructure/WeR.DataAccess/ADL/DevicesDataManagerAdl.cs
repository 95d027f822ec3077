using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Data.SqlClient;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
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
        /// <summary>The panel's devices, of the filter's device families when it names any.</summary>
        public IList<IDeviceAdl> GetDevices(string accountIdentifier, int panelId, AdlDevicesFilter filter = default) =>
            SqlDataAccess.Query("SELECT * FROM Devices WHERE PanelId = @PanelId AND (cardinality(@Families) = 0 OR DeviceFamily = ANY(@Families)) ORDER BY DeviceId",
                ReadDevice, ("PanelId", panelId), ("Families", filter?.DeviceFamilyTypes?.ToArray() ?? new int[0]));
        public IDeviceAdl GetDeviceByRowId(string deviceIdentifier, int panelId) =>
            SqlDataAccess.QueryFirst("SELECT * FROM Devices WHERE DeviceIdentifier = @DeviceIdentifier AND PanelId = @PanelId", ReadDevice,
                ("DeviceIdentifier", deviceIdentifier), ("PanelId", panelId));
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
        public int? GetCurrentPanelInformationRecordId(int panelId) =>
            SqlDataAccess.Scalar<int?>("SELECT MAX(FileId) FROM PanelInformationRecords WHERE PanelId = @PanelId", ("PanelId", panelId));
        /// <summary>
        /// Keeps the file (its configuration, dialing destinations and plans, mobile operators, version) and brings the
        /// panel's devices in line with it: its devices to delete go, its new and changed ones are written.
        /// </summary>
        public void SavePanelInformationRecords(IPanelInformationRecords panelInformationRecords)
        {
            var records = panelInformationRecords;
            SqlDataAccess.Execute(
                "WITH saved AS (INSERT INTO PanelInformationRecords (PanelId, FileId, FileName, Records) VALUES (@PanelId, @FileId, @FileName, CAST(@Records AS jsonb))), " +
                "removed AS (DELETE FROM Devices WHERE PanelId = @PanelId AND DeviceIdentifier = ANY(@Deleted)) " +
                "INSERT INTO Devices (PanelId, DeviceId, DeviceFamily, DeviceIdentifier, Serial, ActivityType, Label, IsCamera, HardwareType, BaseDeviceType, CreatedUtc, UpdatedUtc) " +
                "SELECT @PanelId, (d->>'DeviceId')::int, (d->>'DeviceFamily')::int, d->>'DeviceIdentifier', d->>'Serial', (d->>'ActivityType')::int, d->>'Label', (d->>'IsCamera')::boolean, " +
                "(d->>'HardwareType')::int, (d->>'BaseDeviceType')::int, now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc' FROM jsonb_array_elements(CAST(@Devices AS jsonb)) d " +
                "ON CONFLICT (DeviceIdentifier) DO UPDATE SET PanelId = EXCLUDED.PanelId, DeviceId = EXCLUDED.DeviceId, DeviceFamily = EXCLUDED.DeviceFamily, Serial = EXCLUDED.Serial, " +
                "ActivityType = EXCLUDED.ActivityType, Label = EXCLUDED.Label, IsCamera = EXCLUDED.IsCamera, HardwareType = EXCLUDED.HardwareType, BaseDeviceType = EXCLUDED.BaseDeviceType, UpdatedUtc = EXCLUDED.UpdatedUtc",
                ("PanelId", records.PanelId), ("FileId", (long)records.FileId), ("FileName", records.FileName),
                ("Records", JsonConvert.SerializeObject(new { records.PanelConfiguration, records.PanelVersion, records.PanelProductionInformation, records.DialingDestinations, records.DialingPlans, records.MobileOperators })),
                ("Deleted", records.Items.ToDelete.Select(o => o.DeviceIdentifier).ToArray()),
                ("Devices", JsonConvert.SerializeObject(records.Items.ToUpdate.Select(o => new { o.DeviceId, o.DeviceFamily, o.DeviceIdentifier, o.Serial, ActivityType = (int)o.ActivityType, o.Label, o.IsCamera, HardwareType = (int?)o.HardwareType, BaseDeviceType = (int?)o.BaseDeviceType }))));
        }
        public void SaveDevicesStatusInformation(IEHCP_DEVICES_STATUS_INFO_IT3 devicesStatus, string originalMessage, DateTime panelUtcTime, string account) =>
            SqlDataAccess.Execute("INSERT INTO DevicesStatusInformation (AccountNumber, DeviceNumber, PanelUtcTime, OriginalMessage) VALUES (@AccountNumber, @DeviceNumber, @PanelUtcTime, @OriginalMessage)",
                ("AccountNumber", account), ("DeviceNumber", devicesStatus.deviceNumber), ("PanelUtcTime", panelUtcTime), ("OriginalMessage", originalMessage));
        public IPanelDeviceNotifiedRow GetLastPanelDeviceNotifiedRow(string deviceIdentifier, int ehcpEvent) =>
            SqlDataAccess.QueryFirst("SELECT Sequence, Status, AlertSentUtc FROM PanelDeviceNotificationState WHERE DeviceIdentifier = @DeviceIdentifier AND EhcpEvent = @EhcpEvent",
                PanelDeviceNotifiedRow.Read, ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent));
        public void SetPanelDeviceNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status, DateTime? alertSentUtc) =>
            SqlDataAccess.Execute("INSERT INTO PanelDeviceNotificationState (DeviceIdentifier, EhcpEvent, Sequence, AlertText, Status, AlertSentUtc) " +
                "VALUES (@DeviceIdentifier, @EhcpEvent, @Sequence, @AlertText, @Status, @AlertSentUtc) ON CONFLICT (DeviceIdentifier, EhcpEvent) DO UPDATE SET " +
                "Sequence = EXCLUDED.Sequence, AlertText = EXCLUDED.AlertText, Status = EXCLUDED.Status, AlertSentUtc = EXCLUDED.AlertSentUtc",
                ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent), ("Sequence", sequence), ("AlertText", alertText), ("Status", status), ("AlertSentUtc", alertSentUtc));
        public IPanelDeviceNotifiedRow GetLastMobileApplicationNotifiedRow(string deviceIdentifier, int ehcpEvent) =>
            SqlDataAccess.QueryFirst("SELECT Sequence, Status, NULL AS AlertSentUtc FROM MobileApplicationNotificationState WHERE DeviceIdentifier = @DeviceIdentifier AND EhcpEvent = @EhcpEvent",
                PanelDeviceNotifiedRow.Read, ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent));
        public void SetMobileApplicationNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status) =>
            SqlDataAccess.Execute("INSERT INTO MobileApplicationNotificationState (DeviceIdentifier, EhcpEvent, Sequence, AlertText, Status) " +
                "VALUES (@DeviceIdentifier, @EhcpEvent, @Sequence, @AlertText, @Status) ON CONFLICT (DeviceIdentifier, EhcpEvent) DO UPDATE SET " +
                "Sequence = EXCLUDED.Sequence, AlertText = EXCLUDED.AlertText, Status = EXCLUDED.Status",
                ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent), ("Sequence", sequence), ("AlertText", alertText), ("Status", status));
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

        /// <summary>A device of a Devices row.</summary>
        private static IDeviceAdl ReadDevice(SqlDataReader reader)
        {
            var device = IocManager.Instance.Resolve<IDeviceAdl>();
            device.Id = reader.Value<int>("Id");
            device.DeviceId = reader.Value<int>("DeviceId");
            device.DeviceFamily = reader.Value<int>("DeviceFamily");
            device.DeviceIdentifier = reader.Value<string>("DeviceIdentifier");
            device.Serial = reader.Value<string>("Serial");
            device.ActivityType = reader.Value<ActvtTypes>("ActivityType");
            device.Label = reader.Value<string>("Label");
            device.IsCamera = reader.Value<bool>("IsCamera");
            device.HardwareType = reader.Value<AdlHardwareDeviceTypeEnum?>("HardwareType");
            device.BaseDeviceType = reader.Value<DEVICE_TYPE?>("BaseDeviceType");
            device.CreatedUtc = reader.Value<DateTime>("CreatedUtc");
            device.UpdatedUtc = reader.Value<DateTime>("UpdatedUtc");
            return device;
        }
    }
}
