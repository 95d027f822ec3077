/*
 * Reads and writes panel devices, their associations, status logs, notification states, mobile
 * applications, push tokens and device pairings, mostly with one PostgreSQL statement per method,
 * built partly from shared fragments. ReadDevice turns device rows into objects and ReadPushData
 * does the same for push rows; joined queries add AdlUserDataAccess.UserColumns and ReadUser for
 * the user. Notification state is one upserted row per device and EHCP event.
 * SetPanelDeviceNotificationSent clears AlertSentUtc, GetPairedDevicesWithOfflineState lists stale
 * keep-alives not yet alerted, and SetPairedDeviceOnlineState stamps them so each outage is
 * reported once. SavePanelInformationRecords brings a panel's devices in line with each new file.
 */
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
using WeR.Infrastructure.SystemParameters;
using WeR.Infrastructure.Utilities.PhoneNumber;
using BL.Settings.Vendor;

namespace WeR.DataAccess.ADL
{
    public class DevicesDataManagerAdl : IDevicesDataManagerAdl
    {
        /// <summary>The panel's devices, of the filter's device families when it names any.</summary>
        public IList<IDeviceAdl> GetDevices(string accountIdentifier, int panelId, AdlDevicesFilter filter = default) =>
            SqlDataAccess.Query("SELECT * FROM Devices WHERE PanelId = @PanelId AND (cardinality(@Families) = 0 OR DeviceFamily = ANY(@Families)) ORDER BY DeviceId",
                ReadDevice, ("PanelId", panelId), ("Families", filter?.DeviceFamilyTypes?.ToArray() ?? new int[0]));
        /// <summary>
        /// Both the identifier and the panel must match, so another panel's device isn't found even
        /// by its identifier. Identifiers are unique across panels, since
        /// SavePanelInformationRecords upserts on DeviceIdentifier alone.
        /// </summary>
        public IDeviceAdl GetDeviceByRowId(string deviceIdentifier, int panelId) =>
            SqlDataAccess.QueryFirst("SELECT * FROM Devices WHERE DeviceIdentifier = @DeviceIdentifier AND PanelId = @PanelId", ReadDevice,
                ("DeviceIdentifier", deviceIdentifier), ("PanelId", panelId));
        /// <summary>
        /// deviceRoomId is matched against DeviceId, the device's number on its panel, together
        /// with its family.
        /// </summary>
        public IDeviceAdl GetDeviceByPanelDeviceNumberFamily(int panelId, int deviceFamily, int deviceRoomId) =>
            SqlDataAccess.QueryFirst("SELECT * FROM Devices WHERE PanelId = @PanelId AND DeviceFamily = @DeviceFamily AND DeviceId = @DeviceId", ReadDevice,
                ("PanelId", panelId), ("DeviceFamily", deviceFamily), ("DeviceId", deviceRoomId));
        /// <summary>
        /// Returns the activity device type name for the id, the kind of name
        /// GetMinDurationForActivityDevType takes.
        /// </summary>
        public string GetDeviceTypeFromActvtDevTbl(int deviceRoomId) =>
            SqlDataAccess.Scalar<string>("SELECT ActivityDevType FROM ActvtDevTbl WHERE ActivityDevId = @Id", ("Id", deviceRoomId));
        /// <summary>The minimal duration of the panel's activities of the device type (e.g. TOILET_ROOM_SENSOR) in its logic set.</summary>
        public int GetMinDurationForActivityDevType(int panelId, string activityDevType) => SqlDataAccess.Scalar<int>(
            "SELECT l.iMinDuration FROM CpUsrTbl c JOIN ActvtLogicTbl l ON l.iSetId = c.ActvtLogicTbl_iSetId JOIN ActvtDevTbl d ON d.ActivityDevId = l.iDevId " +
            "WHERE c.iCpId = @PanelId AND d.ActivityDevType = @Type", ("PanelId", panelId), ("Type", activityDevType));
        /// <summary>Whether the panel's rooms are grouped into a combined bathroom (device 20).</summary>
        public bool PanelHasCombinedBathRoom(int panelId) =>
            SqlDataAccess.Scalar<bool>("SELECT EXISTS (SELECT 1 FROM InstallationTbl WHERE iCpId = @PanelId AND iAssociatedDevGroup = 20)", ("PanelId", panelId));
        /// <summary>The device's number on its panel; 0 when there is no such device.</summary>
        public int GetDeviceIdByDeviceIdentifier(string deviceIdentifier) =>
            SqlDataAccess.Scalar<int>("SELECT DeviceId FROM Devices WHERE DeviceIdentifier = @DeviceIdentifier", ("DeviceIdentifier", deviceIdentifier));
        /// <summary>Keeps the account's device's associations, instead of its earlier ones, with the devices of its panel.</summary>
        public void SaveDeviceAssociations(string accountIdentifier, IDeviceAdl device) => SqlDataAccess.Execute(
            AccountDevice + "removed AS (DELETE FROM DeviceAssociations WHERE DeviceId IN (SELECT Id FROM device)) " +
            "INSERT INTO DeviceAssociations (DeviceId, RelatedDeviceId, AssociationType) SELECT device.Id, r.Id, a->>'Type' FROM device " +
            "CROSS JOIN jsonb_array_elements(CAST(@Associations AS jsonb)) a JOIN Devices r ON r.DeviceIdentifier = a->>'DeviceIdentifier' AND r.PanelId = device.PanelId",
            ("Account", accountIdentifier), ("DeviceIdentifier", device.DeviceIdentifier), ("Associations", JsonConvert.SerializeObject(
                device.DeviceAssociations.Select(o => new { o.RelatedDevice.DeviceIdentifier, Type = o.AssociationType.ToString() }))));
        /// <summary>Removes the account's device and its pairing with a mobile application; the device removed, or null.</summary>
        public IDeviceAdl UnpairAndDeleteDevice(string account, IDeviceAdl device) => SqlDataAccess.QueryFirst(
            AccountDevice + "unpaired AS (DELETE FROM DeviceMobilePairings WHERE InstallationDeviceId IN (SELECT Id FROM device)) " +
            "DELETE FROM Devices WHERE Id IN (SELECT Id FROM device) RETURNING *", ReadDevice, ("Account", account), ("DeviceIdentifier", device.DeviceIdentifier));
        /// <summary>The start of a statement whose CTE "device" is the account's (@Account) device of the identifier @DeviceIdentifier.</summary>
        private const string AccountDevice =
            "WITH device AS (SELECT d.Id, d.PanelId FROM Devices d JOIN Panels p ON p.PanelId = d.PanelId WHERE p.AccountNumber = @Account AND d.DeviceIdentifier = @DeviceIdentifier), ";
        /// <summary>Ends the session of the device (Devices.Id).</summary>
        public void RemoveDeviceSessionToken(int deviceInstallationId) =>
            SqlDataAccess.Execute("DELETE FROM UserSessionTokens WHERE InstallationDeviceId = @Id", ("Id", deviceInstallationId));
        /// <summary>
        /// Stores the activity session id as the ErrorHandlerId of the panel's device with that
        /// number; if no such device exists, nothing changes.
        /// </summary>
        public void UpdateDeviceErrorHndlerId(int panelId, int activitySessionId, int deviceRoomId) =>
            SqlDataAccess.Execute("UPDATE Devices SET ErrorHandlerId = @Session WHERE PanelId = @PanelId AND DeviceId = @DeviceId",
                ("PanelId", panelId), ("Session", activitySessionId), ("DeviceId", deviceRoomId));
        /// <summary>
        /// Each alert adds a row whose Status is the alert's SpecificEvent as JSON, stamped with
        /// the panel's own UTC time.
        /// </summary>
        public void AddDeviceStatusListFromAlertMessage(IAlertMsg alert) =>
            SqlDataAccess.Execute("INSERT INTO DeviceStatusLog (PanelId, PanelUtcTime, Status) VALUES (@PanelId, @PanelUtcTime, @Status)",
                ("PanelId", alert.PanelId), ("PanelUtcTime", alert.PanelUtcTime), ("Status", JsonConvert.SerializeObject(alert.SpecificEvent)));
        /// <summary>
        /// Reads the panel's own SupportsDeviceSync flag, unlike IsPanelSupportEpa, which goes
        /// through the account's service package.
        /// </summary>
        public bool IsPanelSupportDeviceSync(int panelId) =>
            SqlDataAccess.Scalar<bool>("SELECT SupportsDeviceSync FROM Panels WHERE PanelId = @PanelId", ("PanelId", panelId));
        /// <summary>Whether the account plan of the panel's account lets it register mobile devices.</summary>
        public bool IsPanelSupportEpa(int panelId) => SqlDataAccess.Scalar<bool>(
            "SELECT sp.SupportsEpa FROM Panels p JOIN Accounts a ON a.AccountNumber = p.AccountNumber JOIN ServicePackages sp ON sp.ServicePackageId = a.ServicePackageId " +
            "WHERE p.PanelId = @PanelId", ("PanelId", panelId));
        /// <summary>
        /// MAX over no rows gives NULL, hence the int?: null means the panel has no saved file;
        /// otherwise the result is the newest FileId.
        /// </summary>
        public int? GetCurrentPanelInformationRecordId(int panelId) =>
            SqlDataAccess.Scalar<int?>("SELECT MAX(FileId) FROM PanelInformationRecords WHERE PanelId = @PanelId", ("PanelId", panelId));
        /// <summary>
        /// Keeps the file (its configuration, dialing destinations and plans, mobile operators, version) and brings the
        /// panel's devices in line with it: its devices to delete go, its new and changed ones are written.
        /// </summary>
        public void SavePanelInformationRecords(IPanelInformationRecords records)
        {
            // One statement saves the file, deletes its ToDelete devices and upserts its ToUpdate
            // devices by identifier. An existing identifier is rewritten in place and moved to
            // this panel if it was on another. It keeps its CreatedUtc, and keeps its old
            // RegistrationProcessStartUtc when the new one is null. For example, with ToDelete [A]
            // and ToUpdate [B new, C saved], A is deleted, B is inserted with created and updated
            // times of now, and C gets a new UpdatedUtc. FileId is sent as a long.
            SqlDataAccess.Execute(
                "WITH saved AS (INSERT INTO PanelInformationRecords (PanelId, FileId, FileName, Records) VALUES (@PanelId, @FileId, @FileName, CAST(@Records AS jsonb))), " +
                "removed AS (DELETE FROM Devices WHERE PanelId = @PanelId AND DeviceIdentifier = ANY(@Deleted)) " +
                "INSERT INTO Devices (PanelId, DeviceId, DeviceFamily, DeviceIdentifier, Serial, ActivityType, Label, IsCamera, HardwareType, BaseDeviceType, RegistrationProcessStartUtc, CreatedUtc, UpdatedUtc) " +
                "SELECT @PanelId, (d->>'DeviceId')::int, (d->>'DeviceFamily')::int, d->>'DeviceIdentifier', d->>'Serial', (d->>'ActivityType')::int, d->>'Label', (d->>'IsCamera')::boolean, " +
                "(d->>'HardwareType')::int, (d->>'BaseDeviceType')::int, (d->>'RegistrationProcessStartUtc')::timestamp, now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc' FROM jsonb_array_elements(CAST(@Devices AS jsonb)) d " +
                "ON CONFLICT (DeviceIdentifier) DO UPDATE SET PanelId = EXCLUDED.PanelId, DeviceId = EXCLUDED.DeviceId, DeviceFamily = EXCLUDED.DeviceFamily, Serial = EXCLUDED.Serial, " +
                "ActivityType = EXCLUDED.ActivityType, Label = EXCLUDED.Label, IsCamera = EXCLUDED.IsCamera, HardwareType = EXCLUDED.HardwareType, BaseDeviceType = EXCLUDED.BaseDeviceType, " +
                "RegistrationProcessStartUtc = COALESCE(EXCLUDED.RegistrationProcessStartUtc, Devices.RegistrationProcessStartUtc), UpdatedUtc = EXCLUDED.UpdatedUtc",
                ("PanelId", records.PanelId), ("FileId", (long)records.FileId), ("FileName", records.FileName),
                ("Records", JsonConvert.SerializeObject(new { records.PanelConfiguration, records.PanelVersion, records.PanelProductionInformation, records.DialingDestinations, records.DialingPlans, records.MobileOperators })),
                ("Deleted", records.Items.ToDelete.Select(o => o.DeviceIdentifier).ToArray()),
                ("Devices", JsonConvert.SerializeObject(records.Items.ToUpdate.Select(o => new { o.DeviceId, o.DeviceFamily, o.DeviceIdentifier, o.Serial, ActivityType = (int)o.ActivityType, o.Label, o.IsCamera, HardwareType = (int?)o.HardwareType, BaseDeviceType = (int?)o.BaseDeviceType,
                    RegistrationProcessStartUtc = o.RegistrationProcessHasValue() ? o.RegistrationProcessStartUtc : (DateTime?)null }))));
        }
        /// <summary>
        /// Keeps each status report raw, with the device number and the panel's time; nothing is
        /// merged.
        /// </summary>
        public void SaveDevicesStatusInformation(IEHCP_DEVICES_STATUS_INFO_IT3 devicesStatus, string originalMessage, DateTime panelUtcTime, string account) =>
            SqlDataAccess.Execute("INSERT INTO DevicesStatusInformation (AccountNumber, DeviceNumber, PanelUtcTime, OriginalMessage) VALUES (@AccountNumber, @DeviceNumber, @PanelUtcTime, @OriginalMessage)",
                ("AccountNumber", account), ("DeviceNumber", devicesStatus.deviceNumber), ("PanelUtcTime", panelUtcTime), ("OriginalMessage", originalMessage));
        /// <summary>
        /// One row per device and EHCP event, the key of the upserts below, holds the last
        /// sequence, status and offline-alert stamp.
        /// </summary>
        public IPanelDeviceNotifiedRow GetLastPanelDeviceNotifiedRow(string deviceIdentifier, int ehcpEvent) =>
            SqlDataAccess.QueryFirst("SELECT Sequence, Status, AlertSentUtc FROM PanelDeviceNotificationState WHERE DeviceIdentifier = @DeviceIdentifier AND EhcpEvent = @EhcpEvent",
                PanelDeviceNotifiedRow.Read, ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent));
        /// <summary>Keeps the device's newer state and its time; an alerted loss (AlertSentUtc) is over.</summary>
        public void SetPanelDeviceNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status, DateTime? eventUtc) =>
            SqlDataAccess.Execute("INSERT INTO PanelDeviceNotificationState (DeviceIdentifier, EhcpEvent, Sequence, AlertText, Status, EventUtc) " +
                "VALUES (@DeviceIdentifier, @EhcpEvent, @Sequence, @AlertText, @Status, @EventUtc) ON CONFLICT (DeviceIdentifier, EhcpEvent) DO UPDATE SET " +
                "Sequence = EXCLUDED.Sequence, AlertText = EXCLUDED.AlertText, Status = EXCLUDED.Status, EventUtc = EXCLUDED.EventUtc, AlertSentUtc = NULL",
                ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent), ("Sequence", sequence), ("AlertText", alertText), ("Status", status), ("EventUtc", eventUtc));
        /// <summary>
        /// Reads the same row as GetLastPanelDeviceNotifiedRow, since panel and mobile
        /// notifications for a device and event share it, but always returns AlertSentUtc as NULL.
        /// </summary>
        public IPanelDeviceNotifiedRow GetLastMobileApplicationNotifiedRow(string deviceIdentifier, int ehcpEvent) =>
            SqlDataAccess.QueryFirst("SELECT Sequence, Status, NULL AS AlertSentUtc FROM PanelDeviceNotificationState WHERE DeviceIdentifier = @DeviceIdentifier AND EhcpEvent = @EhcpEvent",
                PanelDeviceNotifiedRow.Read, ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent));
        /// <summary>
        /// Unlike SetPanelDeviceNotificationSent, this leaves EventUtc and AlertSentUtc as they
        /// are, so it never starts or ends an offline period. A row first created here has a null
        /// EventUtc, and null &lt; time is not true, so GetPairedDevicesWithOfflineState skips it.
        /// </summary>
        public void SetMobileApplicationNotificationSent(string deviceIdentifier, EHCP_EVENT ehcpEvent, long sequence, string alertText, string status) =>
            SqlDataAccess.Execute("INSERT INTO PanelDeviceNotificationState (DeviceIdentifier, EhcpEvent, Sequence, AlertText, Status) " +
                "VALUES (@DeviceIdentifier, @EhcpEvent, @Sequence, @AlertText, @Status) ON CONFLICT (DeviceIdentifier, EhcpEvent) DO UPDATE SET " +
                "Sequence = EXCLUDED.Sequence, AlertText = EXCLUDED.AlertText, Status = EXCLUDED.Status",
                ("DeviceIdentifier", deviceIdentifier), ("EhcpEvent", ehcpEvent), ("Sequence", sequence), ("AlertText", alertText), ("Status", status));
        /// <summary>The paired devices of the range whose last keep-alive (the EventUtc of their EPA_KEEP_ALIVE notification
        /// state) is older than the system parameter PanelOfflineAdl/Default/PairedDeviceOfflineAfterMinutes, and whose panel
        /// was not told of it since.</summary>
        public List<IPairedDeviceNotificationState> GetPairedDevicesWithOfflineState(int startPanelId, int endPanelId)
        {
            // The threshold in minutes comes from the system parameter. For example, with 30 and a
            // keep-alive at 10:00 UTC, the device is listed from just after 10:30 until
            // SetPairedDeviceOnlineState stamps AlertSentUtc; a later keep-alive clears the stamp
            // and moves EventUtc.
            new SystemParametersDataAccess().Load(new SystemParameterKey("PairedDeviceOfflineAfterMinutes", "PanelOfflineAdl"), out int minutes);
            // BETWEEN includes both panel ids. The account comes from the device's panel, and rows
            // come in state-id order; these ids are what SetPairedDeviceOnlineState takes back.
            return SqlDataAccess.Query<IPairedDeviceNotificationState>(
                "SELECT s.PanelDeviceNotificationStateId, d.PanelId, p.AccountNumber, s.DeviceIdentifier FROM PanelDeviceNotificationState s " +
                "JOIN Devices d ON d.DeviceIdentifier = s.DeviceIdentifier JOIN Panels p ON p.PanelId = d.PanelId " +
                "WHERE s.EhcpEvent = @KeepAlive AND d.PanelId BETWEEN @StartPanelId AND @EndPanelId AND s.EventUtc < now() AT TIME ZONE 'utc' - make_interval(mins => @Minutes) " +
                "AND s.AlertSentUtc IS NULL ORDER BY s.PanelDeviceNotificationStateId",
                r => new PairedDeviceNotificationState
                {
                    PanelDeviceNotificationStateId = r.Value<int>("PanelDeviceNotificationStateId"),
                    PanelId = r.Value<int>("PanelId"),
                    Account = r.Value<string>("AccountNumber"),
                    DeviceIdentifier = r.Value<string>("DeviceIdentifier")
                }, ("KeepAlive", EHCP_EVENT.EPA_KEEP_ALIVE), ("StartPanelId", startPanelId), ("EndPanelId", endPanelId), ("Minutes", minutes));
        }
        /// <summary>Records that the paired devices' panels were told at the time that they went offline (until a later keep-alive).</summary>
        public void SetPairedDeviceOnlineState(List<int> panelDeviceNotificationStateIds, DateTime utcTime) => SqlDataAccess.Execute(
            "UPDATE PanelDeviceNotificationState SET AlertSentUtc = @UtcTime WHERE PanelDeviceNotificationStateId = ANY(@Ids)",
            ("UtcTime", utcTime), ("Ids", panelDeviceNotificationStateIds.ToArray()));
        /// <summary>The device of the serial, its panel and account, the panel's resident, the device's pairing with a mobile
        /// application if any, and the database's time; null when there is no such device.</summary>
        public IExtendedDeviceWithRegistrationData GetDeviceWithRegistrationData(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType)
        {
            // The resident join is in parentheses, so a panel without a resident still gives a
            // row, with null user columns. SaveMobileApplicationData's upsert keys pairings on
            // InstallationDeviceId, so at most one pairing joins. The device is found by serial
            // and hardware type together.
            return SqlDataAccess.QueryFirst(
                $"SELECT {DeviceColumns}, p.AccountNumber, p.ServicePackage, sp.PackageCode, {AdlUserDataAccess.UserColumns}, m.Id AS PairingId, m.MobileApplicationId, m.MobilePhoneNumber, " +
                "a.ApplicationType, a.DeviceIdentifier AS ClientDeviceIdentifier, now() AT TIME ZONE 'utc' AS CurrentDbServerUtcTime " +
                "FROM Devices d JOIN Panels p ON p.PanelId = d.PanelId " +
                "LEFT JOIN Accounts ac ON ac.AccountNumber = p.AccountNumber LEFT JOIN ServicePackages sp ON sp.ServicePackageId = ac.ServicePackageId " +
                "LEFT JOIN (PanelUsers pu JOIN Users u ON u.UserId = pu.UserId AND u.Role = 'Resident') ON pu.PanelId = p.PanelId " +
                "LEFT JOIN DeviceMobilePairings m ON m.InstallationDeviceId = d.Id LEFT JOIN MobileApplications a ON a.Id = m.MobileApplicationId " +
                "WHERE d.Serial = @Serial AND d.HardwareType = @HardwareType",
                r =>
                {
                    // The result and pairing objects are resolved from IocManager for each row.
                    var result = IocManager.Instance.Resolve<IExtendedDeviceWithRegistrationData>();
                    result.Device = ReadDevice(r);
                    result.PanelId = r.Value<int>("PanelId");
                    result.Account = r.Value<string>("AccountNumber");
                    // A null UserId means no resident was joined. The join admits only residents,
                    // so ReadUser stays in its resident branch, which needs AccountNumber,
                    // ServicePackage and PackageCode but not the CareGiverType that this query
                    // leaves out.
                    result.User = r.Value<int?>("UserId") == null ? null : AdlUserDataAccess.ReadUser(r);
                    // Copied from the device, where ReadDevice has already turned a null start
                    // into DateTime.MinValue.
                    result.RegistrationProcessStart = result.Device.RegistrationProcessStartUtc;
                    result.CurrentDbServerUtcTime = r.Value<DateTime>("CurrentDbServerUtcTime");
                    // A null PairingId means the device isn't paired, and MobilePairing is left
                    // unset.
                    if (r.Value<int?>("PairingId") != null)
                    {
                        var pairing = IocManager.Instance.Resolve<IDeviceMobilePairing>();
                        pairing.Id = r.Value<int>("PairingId");
                        pairing.MobileApplicationId = r.Value<int>("MobileApplicationId");
                        // The pairing's installation device is this Devices.Id, while its device
                        // identifiers are the mobile application's.
                        pairing.InstalltionDeviceId = result.Device.Id;
                        pairing.DeviceSerialNumber = result.Device.Serial;
                        pairing.DeviceLabel = result.Device.Label;
                        pairing.PanelId = result.PanelId;
                        pairing.ClientApplicationType = r.Value<string>("ApplicationType");
                        // Both identifier fields take the mobile application's own
                        // DeviceIdentifier, not the installation device's.
                        pairing.DeviceIdentifier = pairing.ClientDeviceIdentifier = r.Value<string>("ClientDeviceIdentifier");
                        // The stored E.164 string is parsed back into a phone-number object.
                        pairing.MobilePhoneNumber = PhoneValidation.CreateMobilePhoneNumberDtoFromString(r.Value<string>("MobilePhoneNumber"));
                        result.MobilePairing = pairing;
                    }
                    return result;
                }, ("Serial", serialNumber), ("HardwareType", hardwareDeviceType));
        }
        /// <summary>
        /// An application with no push token comes back with null PushType and PushToken from the
        /// left join.
        /// </summary>
        public IMobileApplicationPushData GetMobileApplicationPushData(string applicationType, string deviceIdentifier)
        {
            return SqlDataAccess.QueryFirst(
                $"{PushDataSelect} {PushDataFrom} WHERE m.ApplicationType = @ApplicationType AND m.DeviceIdentifier = @DeviceIdentifier",
                r => ReadPushData(r, IocManager.Instance.Resolve<IMobileApplicationPushData>()), ("ApplicationType", applicationType), ("DeviceIdentifier", deviceIdentifier));
        }
        /// <summary>The mobile applications of the type with push tokens of the push type on the panels of the range, with when each may be pushed again.</summary>
        public IList<IMobileApplicationPushData> GetMobileApplicationsPushData(string applicationId, PushTypes pushType, int startPanelId, int endPanelId) => SqlDataAccess.Query(
            $"{PushDataSelect}, t.DelayMinutes, t.DelaySetUtc, timezone('utc', now()) AS NowUtc {PushDataFrom} " +
            "WHERE m.ApplicationType = @ApplicationId AND t.PushType = @PushType AND m.PanelId BETWEEN @StartPanelId AND @EndPanelId ORDER BY m.Id",
            r =>
            {
                // The t.PushType filter drops applications with no token of that type, so here the
                // left join works like an inner join.
                var application = ReadPushData(r, IocManager.Instance.Resolve<IMobileApplicationPushData>());
                // The delay minutes and the time they were set come from the token row, and NowUtc
                // comes from the database, so all three values share one clock.
                application.PushTimingInfo.DelayToNextRunMinutes = r.Value<int>("DelayMinutes");
                application.PushTimingInfo.LastRunUtc = r.Value<DateTime>("DelaySetUtc");
                application.PushTimingInfo.NowUtc = r.Value<DateTime>("NowUtc");
                return application;
            }, ("ApplicationId", applicationId), ("PushType", pushType.ToString()), ("StartPanelId", startPanelId), ("EndPanelId", endPanelId));
        /// <summary>The panel's mobile applications with push tokens, each with its user (and the user's link to the panel) and the user's vendor.</summary>
        public List<IMobileApplicationPushDataWithUserData> GetMobileApplicationsPushDataWithUsersForPanel(int panelId) => SqlDataAccess.Query(
            $"{PushDataSelect}, {AdlUserDataAccess.UserColumns}, p.AccountNumber, p.ServicePackage, pu.CareGiverType, NULL AS PackageCode, v.VendorName, v.VendorExternalId " +
            $"{PushDataFrom} JOIN Users u ON u.UserId = m.UserId JOIN Panels p ON p.PanelId = m.PanelId " +
            "LEFT JOIN PanelUsers pu ON pu.PanelId = m.PanelId AND pu.UserId = m.UserId LEFT JOIN Vendors v ON v.VendorId = u.VendorId WHERE m.PanelId = @PanelId AND t.PushToken IS NOT NULL ORDER BY m.Id",
            r =>
            {
                // ReadPushData and ReadUser read the same row, the first taking the application's
                // columns and the second the user's.
                var application = ReadPushData(r, IocManager.Instance.Resolve<IMobileApplicationPushDataWithUserData>());
                // PackageCode is selected as NULL, so a resident here gets a null
                // ServicePackageCode. CareGiverType comes from the user's link to this panel and
                // is null when there is no link.
                application.User = AdlUserDataAccess.ReadUser(r);
                // A user without a Vendors row gets a vendor with a null name and external id.
                application.Vendor = new Vendor { VendorName = r.Value<string>("VendorName"), VendorExternalId = r.Value<string>("VendorExternalId") };
                return application;
            }, ("PanelId", panelId));
        /// <summary>The phone number the mobile application (its device identifier) gave when paired with a device.</summary>
        public string GetMobileApplicationPhoneNumberByMobileId(string mobileApplicationId) => SqlDataAccess.Scalar<string>(
            "SELECT p.MobilePhoneNumber FROM DeviceMobilePairings p JOIN MobileApplications m ON m.Id = p.MobileApplicationId WHERE m.DeviceIdentifier = @Id ORDER BY p.Id DESC LIMIT 1",
            ("Id", mobileApplicationId));
        /// <summary>
        /// The columns ReadPushData reads; callers append their own columns after them.
        /// </summary>
        private const string PushDataSelect = "SELECT m.Id, m.UserId, m.PanelId, m.ApplicationType, m.DeviceIdentifier, m.DeviceLabel, m.CreatedUtc, m.UpdatedUtc, t.PushType, t.PushToken";
        /// <summary>
        /// A left join, so an application without a token still appears unless the caller's WHERE
        /// tests t.
        /// </summary>
        private const string PushDataFrom = "FROM MobileApplications m LEFT JOIN MobilePushTokens t ON t.MobileApplicationId = m.Id";
        /// <summary>A mobile application and its push token (none: no token, push type Default).</summary>
        private static T ReadPushData<T>(SqlDataReader r, T application) where T : IMobileApplicationPushData
        {
            // Fills the fields every push-data kind shares and returns the object as T, so callers
            // keep the richer type they resolved.
            application.Id = r.Value<int>("Id");
            application.UserId = r.Value<int>("UserId");
            application.PanelId = r.Value<int>("PanelId");
            application.ApplicationType = r.Value<string>("ApplicationType");
            application.DeviceIdentifier = r.Value<string>("DeviceIdentifier");
            application.DeviceLabel = r.Value<string>("DeviceLabel");
            application.CreatedUtc = r.Value<DateTime>("CreatedUtc");
            application.UpdatedUtc = r.Value<DateTime>("UpdatedUtc");
            application.PushType = r.Value<PushTypes>("PushType");
            application.PushToken = r.Value<string>("PushToken");
            return application;
        }
        /// <summary>The phone number of the mobile application paired with the device (Devices.Id).</summary>
        public string GetMobileApplicationPhoneNumberForPairedDevice(int deviceId) =>
            SqlDataAccess.Scalar<string>("SELECT MobilePhoneNumber FROM DeviceMobilePairings WHERE InstallationDeviceId = @Id", ("Id", deviceId));
        /// <summary>Whether a device is paired with a mobile application of the phone number.</summary>
        public bool IsMobilePhoneRegistered(string mobilePhoneNumber) =>
            SqlDataAccess.Scalar<bool>("SELECT EXISTS (SELECT 1 FROM DeviceMobilePairings WHERE MobilePhoneNumber = @Phone)", ("Phone", mobilePhoneNumber));
        /// <summary>Saves the mobile application and pairs it with the device (Devices.Id) instead of the device's old pairing.</summary>
        public void SaveMobileApplicationData(IMobileApplicationPushData applicationPushData, int deviceId, IDeviceMobilePairing oldMobilePairingDevice, MobilePhoneNumberDto mobilePhoneNumber)
        {
            // One statement upserts the application by type and device identifier, keeping its
            // CreatedUtc. RETURNING Id returns the id on both insert and update, and it feeds the
            // pairing upsert keyed on the installation device. As a result, a device has one
            // pairing, and pairing it again replaces the application and phone number. The phone
            // is stored in E.164 form, or as null when none is given.
            SqlDataAccess.Execute(
                "WITH application AS (INSERT INTO MobileApplications (UserId, PanelId, ApplicationType, DeviceIdentifier, DeviceLabel, CreatedUtc, UpdatedUtc) " +
                "VALUES (@UserId, @PanelId, @ApplicationType, @DeviceIdentifier, @DeviceLabel, @CreatedUtc, @UpdatedUtc) ON CONFLICT (ApplicationType, DeviceIdentifier) DO UPDATE " +
                "SET UserId = excluded.UserId, PanelId = excluded.PanelId, DeviceLabel = excluded.DeviceLabel, UpdatedUtc = excluded.UpdatedUtc RETURNING Id) " +
                "INSERT INTO DeviceMobilePairings (MobileApplicationId, InstallationDeviceId, MobilePhoneNumber) SELECT Id, @DeviceId, @MobilePhoneNumber FROM application " +
                "ON CONFLICT (InstallationDeviceId) DO UPDATE SET MobileApplicationId = excluded.MobileApplicationId, MobilePhoneNumber = excluded.MobilePhoneNumber",
                ("UserId", applicationPushData.UserId), ("PanelId", applicationPushData.PanelId), ("ApplicationType", applicationPushData.ApplicationType),
                ("DeviceIdentifier", applicationPushData.DeviceIdentifier), ("DeviceLabel", applicationPushData.DeviceLabel), ("CreatedUtc", applicationPushData.CreatedUtc),
                ("UpdatedUtc", applicationPushData.UpdatedUtc), ("DeviceId", deviceId), ("MobilePhoneNumber", mobilePhoneNumber?.E164FormatNumber));
        }
        /// <summary>The phone number of the mobile application paired with the device.</summary>
        public string GetUserMobileAppByDeviceId(IDeviceAdl device) => SqlDataAccess.Scalar<string>(
            "SELECT m.MobilePhoneNumber FROM DeviceMobilePairings m JOIN Devices d ON d.Id = m.InstallationDeviceId WHERE d.DeviceIdentifier = @DeviceIdentifier",
            ("DeviceIdentifier", device.DeviceIdentifier));
        /// <summary>The phone numbers of the devices paired with the user's mobile applications.</summary>
        public List<string> GetMobilePhoneNumbersInLocalFormat(int userId) =>
            PairedPhoneNumbers("JOIN MobileApplications a ON a.Id = m.MobileApplicationId WHERE a.UserId = @Key", userId);
        /// <summary>The phone numbers of the account's paired mobile devices.</summary>
        public List<string> GetMobilePhoneNumbersInLocalFormat(string accountIdentifier) =>
            PairedPhoneNumbers("JOIN Devices d ON d.Id = m.InstallationDeviceId JOIN Panels p ON p.PanelId = d.PanelId WHERE p.AccountNumber = @Key", accountIdentifier);
        /// <summary>Whether a device of the serial and hardware type is saved (with a user: on one of that user's panels).</summary>
        public bool CheckDeviceSerialExists(string serialNumber, AdlHardwareDeviceTypeEnum hardwareDeviceType, int? userId = default)
        {
            // @UserId::int IS NULL makes the user test optional, and the cast lets PostgreSQL type
            // the parameter when it is null. With a user, the device's panel must be one of that
            // user's panel links.
            return SqlDataAccess.Scalar<bool>(
                "SELECT EXISTS (SELECT 1 FROM Devices d WHERE d.Serial = @Serial AND d.HardwareType = @HardwareType " +
                "AND (@UserId::int IS NULL OR d.PanelId IN (SELECT PanelId FROM PanelUsers WHERE UserId = @UserId::int)))",
                ("Serial", serialNumber), ("HardwareType", hardwareDeviceType), ("UserId", userId));
        }
        /// <summary>Gives the devices paired with the user's mobile applications the phone number.</summary>
        public void UpdateMobileApplicationDetails(MobilePhoneNumberDto mobilePhoneNumber, IBaseAdlUser user) => SqlDataAccess.Execute(
            "UPDATE DeviceMobilePairings SET MobilePhoneNumber = @MobilePhoneNumber WHERE MobileApplicationId IN (SELECT Id FROM MobileApplications WHERE UserId = @UserId)",
            ("MobilePhoneNumber", mobilePhoneNumber.E164FormatNumber), ("UserId", user.UserId));
        /// <summary>
        /// Matches the number in E.164 form, as pairings store it, within the account's panels.
        /// </summary>
        public string GetPairedDeviceIdentifierByMobilePhoneNumber(MobilePhoneNumberDto mobilePhoneNumber, string account) => SqlDataAccess.Scalar<string>(
            "SELECT d.DeviceIdentifier FROM DeviceMobilePairings m JOIN Devices d ON d.Id = m.InstallationDeviceId JOIN Panels p ON p.PanelId = d.PanelId " +
            "WHERE m.MobilePhoneNumber = @MobilePhoneNumber AND p.AccountNumber = @Account", ("MobilePhoneNumber", mobilePhoneNumber.E164FormatNumber), ("Account", account));

        /// <summary>
        /// The columns ReadDevice reads, prefixed with d so they can sit beside the columns of
        /// joined tables; the other device reads use SELECT * on Devices alone.
        /// </summary>
        private const string DeviceColumns = "d.Id, d.PanelId, d.DeviceId, d.DeviceFamily, d.DeviceIdentifier, d.Serial, d.ActivityType, d.Label, d.IsCamera, d.HardwareType, " +
                                             "d.BaseDeviceType, d.CreatedUtc, d.UpdatedUtc, d.RegistrationProcessStartUtc";

        /// <summary>The phone numbers of the pairings (m) the join and condition on @Key pick, as kept (E.164, as the pairing saves them).</summary>
        private static List<string> PairedPhoneNumbers(string joinAndCondition, object key) => SqlDataAccess.Query(
            $"SELECT m.MobilePhoneNumber FROM DeviceMobilePairings m {joinAndCondition} AND m.MobilePhoneNumber IS NOT NULL ORDER BY m.Id",
            r => r.Value<string>("MobilePhoneNumber"), ("Key", key));

        /// <summary>A device of a Devices row.</summary>
        internal static IDeviceAdl ReadDevice(SqlDataReader reader)
        {
            // The device object is resolved again for each row.
            var device = IocManager.Instance.Resolve<IDeviceAdl>();
            device.Id = reader.Value<int>("Id");
            // DeviceId is the device's number on its panel; Id is the table key that pairings and
            // session tokens point to.
            device.DeviceId = reader.Value<int>("DeviceId");
            device.DeviceFamily = reader.Value<int>("DeviceFamily");
            device.DeviceIdentifier = reader.Value<string>("DeviceIdentifier");
            device.Serial = reader.Value<string>("Serial");
            device.ActivityType = reader.Value<ActvtTypes>("ActivityType");
            device.Label = reader.Value<string>("Label");
            device.IsCamera = reader.Value<bool>("IsCamera");
            // Hardware and base device types are nullable because the panel-information upsert may
            // write null.
            device.HardwareType = reader.Value<AdlHardwareDeviceTypeEnum?>("HardwareType");
            device.BaseDeviceType = reader.Value<DEVICE_TYPE?>("BaseDeviceType");
            device.CreatedUtc = reader.Value<DateTime>("CreatedUtc");
            device.UpdatedUtc = reader.Value<DateTime>("UpdatedUtc");
            // A null start becomes DateTime.MinValue, so callers test for MinValue.
            // SavePanelInformationRecords writes null when RegistrationProcessHasValue is false.
            device.RegistrationProcessStartUtc = reader.Value<DateTime?>("RegistrationProcessStartUtc") ?? DateTime.MinValue;
            return device;
        }
    }
}
