/*
 * Drives the device, panel and package handlers resolved from the container against a seeded
 * database. Assertions check rows, broker queue messages and the JSON lines written to a temporary
 * command outbox. Every test starts from the constructor's seed: two panels of vendor 7, three
 * devices on panel 1, panel 1's users in language 2, localized resources and a default rule set.
 * Some tests add rows of their own before acting. The localized texts asserted here are the
 * language-2 ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Adl.Tests.Infrastructure;
using BL.Devices.ADL;
using BL.Settings.Adl.Alerts.CloseEvents;
using LORRITOR.Zeus.Core.Model.Enums;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.DataAccess;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Device.Ext;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PushNotifications;
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.ServicePackages;
using Xunit;

namespace Adl.Tests.Devices
{
    /// <summary>
    /// BL.Devices: unpairing, default thresholds and rules, labels, associations, account plans, panel capabilities,
    /// configurations, default panels, registration and removed tokens, through the handlers
    /// of the container the start builds, on panel 1 (account 1001, vendor 7; its resident, caregiver and admin speak
    /// German) and panel 2 (account 1002).
    /// </summary>
    [Collection("IocManager.Instance")]
    public class DeviceHandlersTests : IDisposable
    {
        /// <summary>
        /// Unique per instance; with PanelCommandOutbox set to it, each command sent is appended as
        /// one JSON line.
        /// </summary>
        private readonly string _outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jsonl");

        public DeviceHandlersTests()
        {
            Container.Build();
            // The cabinet, bed and tag devices have DeviceIds 7, 8 and 9, and the cabinet is
            // already labelled Schrank 1. The unpairing SMS text belongs to vendor 7, while the
            // activity-type and control-panel names have no vendor.
            TestDatabase.Execute(
                "INSERT INTO Languages VALUES (2, 'de-DE')",
                "INSERT INTO Accounts (AccountNumber, VendorId) VALUES ('1001', 7), ('1002', 7)",
                "INSERT INTO Panels (PanelId, AccountNumber, PanelType, ServicePackage) VALUES (1, '1001', 'ExpressPro', 2), (2, '1002', 'ExpressPro', 2)",
                "INSERT INTO Users (UserId, UserName, Role, LanguageId, VendorId) VALUES (10, 'anna', 'Resident', 2, 7), (12, 'carla', 'CareGiver', 2, 7), (13, 'dora', 'Admin', 2, 7)",
                "INSERT INTO PanelUsers (PanelId, UserId) VALUES (1, 10), (1, 12), (1, 13)",
                "INSERT INTO Devices (PanelId, DeviceId, DeviceFamily, DeviceIdentifier, ActivityType, Label) VALUES " +
                "(1, 7, 1, 'dev-cabinet', 5, 'Schrank 1'), (1, 8, 1, 'dev-bed', 1, 'Bett'), (1, 9, 1, 'dev-tag', 0, 'Tag')",
                $"INSERT INTO ResourcesLocalized (ResourceKey, Value, EntityType, LanguageId, VendorId) VALUES " +
                $"('UnpairedDeviceUmbrellaSMS', 'Das Gerät wurde entfernt', {(int)ResourceLocalizedEntityTypesEnum.LocalizedNotifications}, 2, 7), " +
                $"('CabinetEvent', 'Schrank', {(int)ResourceLocalizedEntityTypesEnum.ActivityType}, 2, NULL), ('Bedroom', 'Schlafzimmer', {(int)ResourceLocalizedEntityTypesEnum.ActivityType}, 2, NULL), " +
                $"('ControlPanelLabel', 'Zentrale', {(int)ResourceLocalizedEntityTypesEnum.LocalizedParamItems}, 2, NULL)",
                "INSERT INTO AdlDefaultRules VALUES (2, '{\"Rules\":[{\"Type\":\"Inactivity\"}]}')");
            Environment.SetEnvironmentVariable("PanelCommandOutbox", _outbox);
        }

        public void Dispose() => Environment.SetEnvironmentVariable("PanelCommandOutbox", null);

        [Fact]
        public void Unpairing_a_device_deletes_it_ends_its_session_raises_an_alert_and_texts_its_phone_in_the_caregivers_language()
        {
            // Only the tag has a phone pairing. Every device gets a phone-registration session
            // token, and one user token has no device.
            TestDatabase.Execute("INSERT INTO DeviceMobilePairings (MobileApplicationId, InstallationDeviceId, MobilePhoneNumber) SELECT 1, Id, '+491512345678' FROM Devices WHERE DeviceIdentifier = 'dev-tag'",
                "INSERT INTO UserSessionTokens SELECT 's-' || DeviceIdentifier, 10, 'ExternalPartyPhoneRegistration', Id FROM Devices", "INSERT INTO UserSessionTokens VALUES ('s-user', 10, 'ExternalParty', NULL)");
            // Takes with a zero wait empty both queues, so the assertions below see only messages
            // this test causes.
            BrokerQueue.Take<ISmsMessagePayload>("SmsMessageSenderConsumer", 0);
            BrokerQueue.Take<IServerMessagePayload>("ADLAlertHandler", 0);
            var pairing = IocManager.Instance.Resolve<IDevicePairingHandler>();

            // Both unpairings ask for an SMS, but only the tag has a paired phone, so a single SMS
            // is sent.
            pairing.UnpairDeviceFromAccount("1001", new DeviceAdl { DeviceIdentifier = "dev-tag" }, 7, sendSMS: true);
            pairing.UnpairDeviceFromAccount("1001", new DeviceAdl { DeviceIdentifier = "dev-bed" }, 7, sendSMS: true);

            var sms = Assert.Single(BrokerQueue.Take<ISmsMessagePayload>("SmsMessageSenderConsumer", 2000));
            Assert.Equal(("+491512345678", "Das Gerät wurde entfernt"), (sms.PhoneNumber, sms.Message));
            Assert.Equal(new[] { "dev-cabinet" }, SqlDataAccess.Query("SELECT DeviceIdentifier FROM Devices", r => r.Value<string>("DeviceIdentifier")));
            Assert.Equal(0, SqlDataAccess.Scalar<int>("SELECT count(*) FROM DeviceMobilePairings"));
            // The deleted devices' tokens are gone; the cabinet's token and the device-less user
            // token stay.
            Assert.Equal(new[] { "s-dev-cabinet", "s-user" }, SqlDataAccess.Query("SELECT Token FROM UserSessionTokens ORDER BY Token", r => r.Value<string>("Token")));
            // Each unpairing raises one DeviceUnPaired alert for panel 1, in call order, with the
            // device's label.
            Assert.Equal(new[] { (1, "DeviceUnPaired", "Tag"), (1, "DeviceUnPaired", "Bett") },
                BrokerQueue.Take<IAlertServerMessagePayload>("ADLAlertHandler").Select(o => (o.iCpId, o.sAlertTxt, o.sDeviceLabel)));
        }

        [Fact]
        public void Analytics_defaults_give_a_panel_without_device_sync_its_type_devices_thresholds_and_rules_and_reset_restores_them()
        {
            // The panel type's default installation data lists a bedroom and a shower device, with
            // default thresholds of 120 and 60. The shower name is a resource in language 2.
            TestDatabase.Execute(
                "INSERT INTO PanelDefaultInstallationData VALUES ('ExpressPro', 1, 'BEDROOM'), ('ExpressPro', 7, 'SHOWER')",
                "INSERT INTO DefultActvtSceDataTable VALUES (1, 3, 120), (7, 3, 60)",
                $"INSERT INTO ResourcesLocalized (ResourceKey, Value, EntityType, LanguageId) VALUES ('SHOWER', 'Dusche', {(int)ResourceLocalizedEntityTypesEnum.SMS}, 2)");
            var executer = IocManager.Instance.Resolve<IPanelDefaultAlertThresholdExecuter>();

            // Panel 1 already has a bedroom device, so only the shower device is added, giving
            // activity types 0, 1, 5 and 7.
            executer.GenerateDefaults(1, PanelServicePackages.Analytics);
            // Overwriting every threshold with 5 shows that ResetRules writes back the defaults of
            // 120 and 60.
            TestDatabase.Execute("UPDATE ActvtSceDataTbl SET iParm1 = 5");
            executer.ResetRules(1, PanelServicePackages.Analytics);

            Assert.Equal(new[] { 0, 1, 5, 7 }, SqlDataAccess.Query("SELECT ActivityType FROM Devices WHERE PanelId = 1 ORDER BY ActivityType", r => r.Value<int>("ActivityType")));
            Assert.Equal("Dusche", SqlDataAccess.Scalar<string>("SELECT Label FROM Devices WHERE PanelId = 1 AND ActivityType = 7")); // in the resident's language
            Assert.Equal(new[] { 120, 60 }, SqlDataAccess.Query("SELECT iParm1 FROM ActvtSceDataTbl WHERE iCpId = 1 ORDER BY iDevId", r => r.Value<int>("iParm1")));
            var sent = File.ReadAllLines(_outbox);
            // Two commands reach the outbox. The second, with identifier 2, carries the default
            // rule set's JSON as escaped text in commandText.
            Assert.Equal(2, sent.Length);
            Assert.Contains("\"panelAccount\":\"1001\",\"commandIdentifier\":2,\"commandCode\":\"Rules\",\"parameters\":{\"commandText\":\"{\\\"Rules\\\":[{\\\"Type\\\":\\\"Inactivity\\\"}]}\"}", sent[1]);
        }

        [Fact]
        public void A_device_sync_panel_gets_no_type_devices_and_its_thresholds_only_once_it_sent_its_devices()
        {
            // Panel 2 supports device sync and has no devices.
            TestDatabase.Execute("UPDATE Panels SET SupportsDeviceSync = true WHERE PanelId = 2",
                "INSERT INTO PanelDefaultInstallationData VALUES ('ExpressPro', 1, 'BEDROOM')", "INSERT INTO DefultActvtSceDataTable VALUES (1, 3, 120)");
            var executer = IocManager.Instance.Resolve<IPanelDefaultAlertThresholdExecuter>();
            int[] Thresholds() => SqlDataAccess.Query("SELECT iParm1 FROM ActvtSceDataTbl WHERE iCpId = 2", r => r.Value<int>("iParm1")).ToArray();

            // Before panel 2 has any information record, no threshold is written.
            executer.GenerateDefaults(2, PanelServicePackages.Analytics);
            Assert.Empty(Thresholds());
            // A PanelInformationRecords row for panel 2 lets the next call write the threshold of
            // 120.
            TestDatabase.Execute("INSERT INTO PanelInformationRecords (PanelId, FileId) VALUES (2, 1)");
            executer.GenerateDefaults(2, PanelServicePackages.Analytics);

            Assert.Equal(new[] { 120 }, Thresholds());
            // Even then, no default device is created for the device-sync panel.
            Assert.Equal(0, SqlDataAccess.Scalar<int>("SELECT count(*) FROM Devices WHERE PanelId = 2"));
        }

        [Fact]
        public void A_device_label_is_the_localized_control_panel_the_devices_own_or_its_numbers_default_and_new_devices_are_named_and_numbered()
        {
            TestDatabase.Execute("INSERT INTO DefaultDeviceLabels VALUES (4, 'Door contact')");
            var labels = IocManager.Instance.Resolve<IDeviceLabelManager>();
            // Builds an alert whose event carries a device number and an identifier, and asks for
            // its label on panel 1.
            string Label(int number, string identifier)
            {
                var alert = IocManager.Instance.Resolve<IAlertMsg>();
                alert.SpecificEvent = new EHCP_EVENT_MESSAGE { deviceNumber = number, DeviceIdentifier = identifier };
                return labels.GetDeviceLabel(alert, 1);
            }
            var newDevices = new List<IDeviceAdl> { new DeviceAdl { ActivityType = ActvtTypes.CabinetEvent }, new DeviceAdl { ActivityType = ActvtTypes.Bedroom }, new DeviceAdl { ActivityType = ActvtTypes.ShowerEvent } };

            // The existing Schrank 1 makes the new cabinet Schrank 2. The bedroom takes its
            // localized activity name, and the shower, with no ActivityType resource, keeps its
            // enum name.
            IocManager.Instance.Resolve<IDeviceNameHandler>().SetDeviceLabels("1001", new List<IDeviceAdl> { new DeviceAdl { ActivityType = ActvtTypes.CabinetEvent, Label = "Schrank 1" } }, newDevices);

            // Number 0 without an identifier gives the localized control-panel label. dev-bed
            // gives its own stored label, and the unknown dev-gone falls back to the default for
            // number 4.
            Assert.Equal(new[] { "Zentrale", "Bett", "Door contact" }, new[] { Label(0, null), Label(8, "dev-bed"), Label(4, "dev-gone") });
            Assert.Equal(new[] { "Schrank 2", "Schlafzimmer", "ShowerEvent" }, newDevices.Select(o => o.Label));
        }

        [Fact]
        public void An_association_passes_the_validators_of_its_type_the_account_rules_are_sent_to_the_panel_and_its_devices_associations_with_its_panels_devices_are_kept()
        {
            // Account 1001 gets an empty rule set, and panel 2 gets a device with DeviceId 4.
            TestDatabase.Execute("INSERT INTO AdlRules VALUES ('1001', '{\"Rules\":[]}', now())", "INSERT INTO Devices (PanelId, DeviceId, DeviceIdentifier) VALUES (2, 4, 'dev-other')");
            var devices = IocManager.Instance.Resolve<IDevicesDataManagerAdl>();
            var bed = devices.GetDeviceByRowId("dev-bed", 1);
            var cabinet = devices.GetDeviceByRowId("dev-cabinet", 1);

            bed.DeviceAssociations.AddAssociation(cabinet, DeviceAssociationTypes.ReadOnly);
            // AuthorizateBedToPir runs the bed-to-PIR validator, which rejects the cabinet as no
            // PIR and leaves only the ReadOnly entry in the collection.
            var refused = Assert.Throws<BaseServerException>(() => bed.DeviceAssociations.AddAssociation(cabinet, DeviceAssociationTypes.AuthorizateBedToPir));

            Assert.Equal(DeviceAssociationTypes.ReadOnly, Assert.Single(bed.DeviceAssociations).AssociationType);
            Assert.Contains("must be of type PIR", refused.Message);

            var handler = IocManager.Instance.Resolve<IAdlPanelHandler>();
            string[] Saved() => SqlDataAccess.Query("SELECT r.DeviceIdentifier FROM DeviceAssociations a JOIN Devices r ON r.Id = a.RelatedDeviceId ORDER BY 1", r => r.Value<string>("DeviceIdentifier")).ToArray();
            // The bed now holds associations with the cabinet, the tag and a device of panel 2.
            bed.DeviceAssociations.AddAssociation(devices.GetDeviceByRowId("dev-tag", 1), DeviceAssociationTypes.ReadOnly);
            bed.DeviceAssociations.AddAssociation(devices.GetDeviceByRowId("dev-other", 2), DeviceAssociationTypes.ReadOnly);
            // The bed's panel belongs to account 1001, so saving under account 1002 stores
            // nothing.
            handler.SaveDeviceAssociations("1002", bed);
            var ofOtherAccount = Saved();
            // Saving under 1001 stores the associations with panel 1's devices and leaves out the
            // one with panel 2's device.
            handler.SaveDeviceAssociations("1001", bed);
            var saved = Saved();
            // The save after removing the tag replaces the stored set, leaving only the cabinet.
            bed.DeviceAssociations.RemoveAssociation(devices.GetDeviceByRowId("dev-tag", 1));
            handler.SaveDeviceAssociations("1001", bed);

            // The identifier lookup gives DeviceId 9 for the tag and 0 for an unknown identifier.
            Assert.Equal((9, 0), (handler.GetDeviceIdByDeviceIdentifier("dev-tag"), handler.GetDeviceIdByDeviceIdentifier("dev-gone")));
            Assert.Empty(ofOtherAccount);
            Assert.Equal(new[] { "dev-cabinet", "dev-tag" }, saved);
            Assert.Equal(new[] { "dev-cabinet" }, Saved());
            // each save for account 1001 sent its rules to the panel; account 1002 has none
            Assert.All(File.ReadAllLines(_outbox), o => Assert.Contains("\"panelAccount\":\"1001\",\"commandIdentifier\":", o));
            // The second outbox line is account 1001's empty rule set, sent with identifier 2.
            Assert.Contains("\"commandIdentifier\":2,\"commandCode\":\"Rules\",\"parameters\":{\"commandText\":\"{\\\"Rules\\\":[]}\"}", File.ReadAllLines(_outbox)[1]);
        }

        [Fact]
        public void A_panel_has_its_own_capabilities_and_configurations_and_an_exit_delay_must_be_one_of_its_vendors_times()
        {
            // Panel 1 has capability 1 off and capability 2 on, and no row for capability 3; panel
            // 2's row does not change panel 1's answers. The vendor's available exit delays are 30
            // and 60.
            TestDatabase.Execute("INSERT INTO PanelCapabilities VALUES (1, 1, false), (1, 2, true), (2, 1, true)",
                "INSERT INTO SystemParameters VALUES ('ArmingExitDelay', '7', 'AvailableTimes', '30,60')");
            var capabilities = IocManager.Instance.Resolve<IPanelCapabilitiesHandler>();
            var configurations = IocManager.Instance.Resolve<IPanelConfigurationsHandler>();
            var validator = IocManager.Instance.Resolve<IPanelConfigurationsValidator>();
            PanelConfigurationCollection Items(object onPhase, object virtualPersonal) => new PanelConfigurationCollection
            {
                new PanelConfiguration { PanelConfigurationType = PanelConfigurationTypes.OnPhaseArmingExitDelayTime, PanelConfigurationValue = onPhase },
                new PanelConfiguration { PanelConfigurationType = PanelConfigurationTypes.VirtualPersonalOnPhaseArmingExitDelayTime, PanelConfigurationValue = virtualPersonal }
            };

            // The second call carries only the on-phase delay of 2.5. The virtual-personal value
            // of 30 from the first call is kept, as the string in the assertion shows.
            configurations.SetPanelConfigurations(1, Items(45, 30));
            configurations.SetPanelConfigurations(1, new PanelConfigurationCollection { Items(2.5, null)[0] });

            // Capability 3, with no row, reads false.
            Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(o => capabilities.GetPanelCapability(1, (PanelCapabilities)o)));
            Assert.Equal(("OnPhaseArmingExitDelayTime=2.5;VirtualPersonalOnPhaseArmingExitDelayTime=30", 0), (configurations.GetPanelConfigurations(1).ToString(), configurations.GetPanelConfigurations(2).Count));
            // With delays 1 and 60 nothing is reported. With 45, which is neither 30 nor 60, only
            // the virtual-personal type is returned.
            Assert.Null(validator.Validate(1, Items(1, 60)));
            Assert.Equal(new[] { PanelConfigurationTypes.VirtualPersonalOnPhaseArmingExitDelayTime }, validator.Validate(1, Items(1, 45)));
            // Validating for the unknown panel 9 does not pass.
            Assert.NotNull(validator.Validate(9, Items(1, 60)));
        }

        [Fact]
        public void A_users_default_panel_is_the_one_asked_for_when_it_is_a_live_panel_of_the_user_else_the_earliest_registered()
        {
            // User 10 is linked to panels 3 and 4 as well as panel 1. Panel 4 registered earliest
            // and is flagged default but is deleted; panel 3 registered before panel 1.
            TestDatabase.Execute("INSERT INTO Panels (PanelId, RegistrationDate, DeletedDate) VALUES (3, '2023-06-01', NULL), (4, '2022-01-01', '2024-02-01')",
                "UPDATE Panels SET RegistrationDate = '2024-01-05' WHERE PanelId = 1", "INSERT INTO PanelUsers (PanelId, UserId, IsDefault) VALUES (3, 10, false), (4, 10, true)");
            var handler = IocManager.Instance.Resolve<IDefaultPanelHandler>();

            // Trace: asking for no panel gives 3, the earliest live panel; asking for 1 gives 1,
            // twice; asking for the deleted 4 gives 3 again; an unknown user gives null.
            var chosen = new[] { handler.SetDefaultPanel("anna"), handler.SetDefaultPanel("anna", 1), handler.SetDefaultPanel("anna", 1), handler.SetDefaultPanel("anna", 4), handler.SetDefaultPanel("nobody") };

            Assert.Equal(new int?[] { 3, 1, 1, 3, null }, chosen);
            // After these calls, only the pair of panel 3 and user 10 is flagged default.
            Assert.Equal(new[] { "3 10" }, SqlDataAccess.Query("SELECT PanelId || ' ' || UserId AS Pair FROM PanelUsers WHERE IsDefault", r => r.Value<string>("Pair")));
        }

        [Fact]
        public void A_panel_is_ready_for_registration_when_known_online_not_suspended_nor_registered()
        {
            // SN-3 is already registered, SN-4 is offline and SN-5 is suspended, while SN-6 meets
            // every condition; SN-9 has no row.
            TestDatabase.Execute("INSERT INTO Panels (PanelId, PanelSerial, OfflineStateUtcTime, IsSuspended, RegistrationDate) VALUES " +
                "(3, 'SN-3', NULL, false, now()), (4, 'SN-4', now(), false, NULL), (5, 'SN-5', NULL, true, NULL), (6, 'SN-6', NULL, false, NULL)");
            var registration = IocManager.Instance.Resolve<IPanelRegistration>();

            Assert.Equal(new[] { ResponseCode.PanelAlreadyRegistered, ResponseCode.PanelIsOffline, ResponseCode.PanelSuspended, ResponseCode.Success, ResponseCode.PanelNotFound },
                new[] { "SN-3", "SN-4", "SN-5", "SN-6", "SN-9" }.Select(registration.IsPanelReadyForRegistration));
        }

        [Fact]
        public void A_push_token_the_push_service_no_longer_knows_is_removed()
        {
            TestDatabase.Execute("INSERT INTO MobilePushTokens (MobileApplicationId, PushType, PushToken) VALUES (1, 'Fcm', 'tok-1'), (2, 'Apns', 'tok-2')");

            // Removing tok-2 deletes its row. The unknown token removes nothing and raises no
            // error.
            IocManager.Instance.Resolve<IPushNotificationsHandler>().RemoveUnavailablePushToken("tok-2");
            IocManager.Instance.Resolve<IPushNotificationsHandler>().RemoveUnavailablePushToken("tok-gone");

            Assert.Equal(new[] { "tok-1" }, SqlDataAccess.Query("SELECT PushToken FROM MobilePushTokens", r => r.Value<string>("PushToken")));
        }

        [Fact]
        public void Account_plans_are_offered_by_vendor_changed_with_their_history_and_a_downgrade_past_the_lesser_plans_users_is_refused()
        {
            // Packages 1 and 2 have no vendor, 3 belongs to vendor 7 and 4 to vendor 8, and both
            // existing accounts move to package 3. Panel 1 has one user item, panel 2 has two, and
            // the new panel 3 has none. Panel 1's history holds package 1 from 10 to 4 days ago,
            // then package 3, still open.
            TestDatabase.Execute(
                "INSERT INTO ServicePackages (ServicePackageId, PackageOrder, VendorId) VALUES (1, 1, NULL), (2, 2, NULL), (3, 3, 7), (4, 4, 8)",
                "UPDATE Accounts SET ServicePackageId = 3",
                "INSERT INTO Accounts (AccountNumber, VendorId) VALUES ('1003', 7)", "INSERT INTO Panels (PanelId, AccountNumber) VALUES (3, '1003')",
                "INSERT INTO PanelStateItems VALUES (1, 'User', NULL, NULL), (1, 'Device', 3, NULL), (2, 'User', NULL, NULL), (2, 'User', NULL, NULL)",
                "INSERT INTO ServicePackageHistory VALUES (1, 1, now() AT TIME ZONE 'utc' - interval '10 days', now() AT TIME ZONE 'utc' - interval '4 days'), " +
                "(1, 3, now() AT TIME ZONE 'utc' - interval '4 days', NULL)");
            var packages = IocManager.Instance.Resolve<IServicePackagesHandler>();
            // Between 7 and 1 days ago, panel 1 spent 3 days on package 1 and 3 days on package 3.
            var period = new ServicePackageHistoryFilterParameters { FromDate = DateTime.UtcNow.AddDays(-7), ToDate = DateTime.UtcNow.AddDays(-1) };
            var days = packages.GetServicePackageHistoryDays(7, period).Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["ServicePackageId"]), Convert.ToInt32(r["Days"])));

            // The offer lists the vendor-less packages and vendor 7's package, not vendor 8's
            // package 4.
            Assert.Equal(new[] { 1, 2, 3 }, packages.GetAvailableServicePackages(1).Select(o => o.Id));
            Assert.Equal(new[] { (1, 3), (3, 3) }, days);
            // Panel 1, with one user, can move down to package 1, and panel 3, without history,
            // gets package 2.
            Assert.True(packages.SetServicePackage(1, 1));
            Assert.True(packages.SetServicePackage(3, 2));
            // Panel 2 has two users, so moving it to package 2 is refused and it stays on package
            // 3.
            var refused = Assert.Throws<ServicePackageValidationException>(() => packages.SetServicePackage(2, 2));

            Assert.Equal((1, 1), (packages.GetServicePackage(1).Id, packages.GetServicePackage(1).Order));
            Assert.Equal(3, packages.GetServicePackage(2).Id);
            Assert.Equal(2, packages.GetServicePackage(3)?.Id);
            Assert.Equal(new[] { "2 open: True" }, SqlDataAccess.Query(
                "SELECT ServicePackageId, ToUtc IS NULL AS Open FROM ServicePackageHistory WHERE PanelId = 3", r => $"{r.Value<int>("ServicePackageId")} open: {r.Value<bool>("Open")}"));
            Assert.Contains("more than one user is connected", refused.Message);
            // Panel 1's open row for package 3 is closed, and a new open row for package 1 is
            // added.
            Assert.Equal(new[] { "1 open: False", "3 open: False", "1 open: True" }, SqlDataAccess.Query(
                "SELECT ServicePackageId, ToUtc IS NULL AS Open FROM ServicePackageHistory WHERE PanelId = 1 ORDER BY FromUtc", r => $"{r.Value<int>("ServicePackageId")} open: {r.Value<bool>("Open")}"));
        }
    }
}
