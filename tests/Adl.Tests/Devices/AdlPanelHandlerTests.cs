/*
 * Exercises the panel handler the container resolves, against a seeded test database. It covers
 * two paths: registering a tag to a phone and updating numbers, which PUTs to an HTTP listener
 * serving as the alarm centre of account 1001's affiliation, and remote commands, which are
 * written as JSON lines to a temporary outbox file. xUnit builds a new instance per test, so the
 * constructor rebuilds the container, reseeds the rows and points the environment variables at
 * this instance's listener and file; Dispose clears them again. Assertions read back the database,
 * the listener's recorded requests and the outbox lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Adl.Tests.Infrastructure;
using WeR.DataAccess;
using WeR.Infrastructure.Entites.Account;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.Utilities.PhoneNumber;
using Xunit;

namespace Adl.Tests.Devices
{
    /// <summary>
    /// BL.Devices: AdlPanelHandler's mobile-device registration, phone update (the alarm centre a listener on 127.0.0.1)
    /// and remote panel commands (the panel command-channel stand-in's outbox), through the container the start builds.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class AdlPanelHandlerTests : IDisposable
    {
        /// <summary>
        /// Records each request it receives and answers with the status that Answer returns for it.
        /// </summary>
        private readonly HttpReceiver _alarmCentre = new HttpReceiver();
        /// <summary>
        /// A unique file name per test instance keeps one test's commands out of another test's
        /// outbox.
        /// </summary>
        private readonly string _outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jsonl");
        private readonly IAdlPanelHandler _handler;

        public AdlPanelHandlerTests()
        {
            Container.Build();
            // Account 1001 is on package 2, which supports EPA and names the AffiliatedDefault
            // affiliation; account 1002 is on package 1, which does neither. Panel 1 sends
            // commands over UdpCellular and panel 2 by Sms. The registration of tag-1 started 30
            // seconds ago and that of tag-2 an hour ago, so the accepted window lies between the
            // two; tag-3 belongs to account 1002.
            TestDatabase.Execute(
                "INSERT INTO ServicePackages (ServicePackageId, SupportsEpa, Affiliated) VALUES (1, false, NULL), (2, true, 'AffiliatedDefault')",
                "INSERT INTO Accounts (AccountNumber, ServicePackageId) VALUES ('1001', 2), ('1002', 1)",
                "INSERT INTO Panels (PanelId, AccountNumber, CommandSendingMethod) VALUES (1, '1001', 'UdpCellular'), (2, '1002', 'Sms')",
                "INSERT INTO Users (UserId, UserName, Role, LanguageId) VALUES (10, 'anna', 'Resident', 1), (11, 'bert', 'Resident', 1)",
                "INSERT INTO PanelUsers (PanelId, UserId) VALUES (1, 10), (2, 11)",
                "INSERT INTO Devices (PanelId, DeviceIdentifier, Serial, HardwareType, Label, RegistrationProcessStartUtc) VALUES " +
                "(1, 'tag-1', 'TAG-1', 0, 'Key tag', now() AT TIME ZONE 'utc' - interval '30 seconds'), (1, 'tag-2', 'TAG-2', 0, 'Old tag', now() AT TIME ZONE 'utc' - interval '1 hour'), " +
                "(2, 'tag-3', 'TAG-3', 0, 'Tag', now() AT TIME ZONE 'utc')");
            // The count excludes the request being answered, so the first and second requests get
            // OK.
            _alarmCentre.Answer = request => _alarmCentre.Requests.Count >= 2 ? HttpStatusCode.ServiceUnavailable : HttpStatusCode.OK; // the third request finds the alarm centre down
            // The variable name carries the AffiliatedDefault value of package 2, so account
            // 1001's alarm-centre calls reach this listener.
            Environment.SetEnvironmentVariable("Affiliated__AffiliatedDefault__Url", _alarmCentre.Url);
            Environment.SetEnvironmentVariable("PanelCommandOutbox", _outbox);
            _handler = IocManager.Instance.Resolve<IAdlPanelHandler>();
        }

        public void Dispose()
        {
            _alarmCentre.Dispose();
            // Clearing the variables keeps later tests in the collection from sending to a closed
            // listener or to this file.
            Environment.SetEnvironmentVariable("Affiliated__AffiliatedDefault__Url", null);
            Environment.SetEnvironmentVariable("PanelCommandOutbox", null);
        }

        [Fact]
        public void A_device_in_its_registration_window_pairs_the_phone_and_the_alarm_centre_gets_each_new_number()
        {
            var phone = PhoneValidation.CreateMobilePhoneNumberDtoFromString("+49 151 23456789");
            var app = new PushNotificationBaseDataDto { ApplicationType = "Android", DeviceIdentifier = "phone-A" };

            // Tag-1 is inside its window and account 1001 supports mobile devices, so the device,
            // the account and the panel's user come back, and the alarm centre answers the first
            // PUT with OK.
            var registered = _handler.GetValidDeviceForRegistration("TAG-1", AdlHardwareDeviceTypeEnum.BleIBeacon, app, phone);
            _handler.GetValidDeviceForRegistration("TAG-1", AdlHardwareDeviceTypeEnum.BleIBeacon, app, phone); // the same number: the alarm centre has it
            var resident = IocManager.Instance.Resolve<IResidentAdlUser>();
            resident.UserId = 10;
            // UserId 10 ties the update to panel 1 and account 1001. This is a new number, so it
            // becomes the second PUT.
            var updated = _handler.UpdateMobileApplicationDetails(PhoneValidation.CreateMobilePhoneNumberDtoFromString("+49 160 7654321"), resident);
            var malformed = _handler.UpdateMobileApplicationDetails(PhoneValidation.CreateMobilePhoneNumberDtoFromString("0160-12"), resident);
            // This valid number is the third request, which the listener answers with 503, so the
            // result is Failed.
            var refused = _handler.UpdateMobileApplicationDetails(PhoneValidation.CreateMobilePhoneNumberDtoFromString("+49 170 1111111"), resident);

            Assert.Equal(("tag-1", "1001", "anna", ExternalPartyResult.Success), (registered.Device.DeviceIdentifier, registered.Account, registered.User.UserName, registered.ExternalResult));
            Assert.Equal((ExternalPartyResult.Success, ExternalPartyResult.Invalid, ExternalPartyResult.Failed), (updated.ExternalResult, malformed.ExternalResult, refused.ExternalResult));
            // The refused number is logged as a MobilePhoneNumberProvisioningFail server event for
            // panel 1 and device tag-1, with Server as sender and the new number in national
            // digits.
            Assert.Equal("1 tag-1 Server", SqlDataAccess.Scalar<string>("SELECT PanelId || ' ' || DeviceId || ' ' || SenderId FROM ServerEvents WHERE EventType = 'MobilePhoneNumberProvisioningFail'"));
            Assert.Contains("\"NewPhoneNumber\":\"1701111111\"", SqlDataAccess.Scalar<string>("SELECT SerializedEvent FROM ServerEvents WHERE EventType = 'MobilePhoneNumberProvisioningFail'"));
            // The pairing still stores the refused number in E.164 form, so a failure at the alarm
            // centre does not undo the local update.
            Assert.Equal("+491701111111", SqlDataAccess.Scalar<string>(
                "SELECT m.MobilePhoneNumber FROM DeviceMobilePairings m JOIN MobileApplications a ON a.Id = m.MobileApplicationId WHERE a.DeviceIdentifier = 'phone-A'"));
            // Only the first two requests are compared. The second carries the first number in
            // OldMobilePhoneNumbersInLocalFormat, and the repeated registration added no PUT
            // between them.
            Assert.Equal(new[]
            {
                "PUT /accounts/1001/phones {\"Account\":\"1001\",\"MobilePhoneNumber\":{\"CountryCode\":\"+49\",\"PhoneNumber\":\"15123456789\",\"NationalNumber\":\"15123456789\",\"E164FormatNumber\":\"+4915123456789\"},\"OldMobilePhoneNumbersInLocalFormat\":[]}",
                "PUT /accounts/1001/phones {\"Account\":\"1001\",\"MobilePhoneNumber\":{\"CountryCode\":\"+49\",\"PhoneNumber\":\"1607654321\",\"NationalNumber\":\"1607654321\",\"E164FormatNumber\":\"+491607654321\"},\"OldMobilePhoneNumbersInLocalFormat\":[\"+4915123456789\"]}"
            }, _alarmCentre.Requests.Take(2).Select(o => o.ToString()));
        }

        [Theory]
        [InlineData("TAG-2", ResponseCode.RegistrationTimeWindowExpired)]
        [InlineData("TAG-3", ResponseCode.NewActionInvalidByServicePackage)]
        [InlineData("TAG-9", ResponseCode.ErrorDeviceNotFound)]
        public void A_device_past_its_window_of_a_plan_without_mobile_devices_or_unknown_is_refused(string serial, ResponseCode expected)
        {
            // Each serial meets a different refusal: tag-2's window has passed, tag-3's account is
            // on a package without mobile devices, and TAG-9 has no row. ThrowsAny also accepts
            // exception types derived from BaseServerException.
            var refusal = Assert.ThrowsAny<BaseServerException>(() => _handler.GetValidDeviceForRegistration(serial, AdlHardwareDeviceTypeEnum.BleIBeacon,
                new PushNotificationBaseDataDto { ApplicationType = "Android", DeviceIdentifier = "phone-B" }, null));

            Assert.Equal(expected, refusal.Response);
            // No refusal writes a pairing row.
            Assert.Equal(0, SqlDataAccess.Scalar<int>("SELECT count(*) FROM DeviceMobilePairings"));
        }

        [Fact]
        public void Remote_commands_reach_the_panel_by_its_sending_method_under_the_identifier_it_answers_with()
        {
            // The GSM reception test returns the command's main identifier, which the first outbox
            // line must carry.
            var gsmTest = _handler.GsmReceptionTestStart(null, "1001", 5);
            _handler.ControlLockStatus(null, "1002", 2, 7, 1);
            var timeZone = new PanelTimeZoneData { Id = 5, TimeZoneOffSet = 60 };
            // Repeating the time-zone command at once is refused and writes no line, so the outbox
            // holds four lines, not five.
            Assert.Equal(ResponseCode.Success, _handler.TimeZoneCommandSet(timeZone, "1001", 30, 1, isManual: false));
            Assert.Equal(ResponseCode.NotTheTimeForSendingCommand, _handler.TimeZoneCommandSet(timeZone, "1001", 30, 1, isManual: false));
            _handler.InstallationTestModeEnd(null, "1001", testSuccess: true);

            var sent = File.ReadAllLines(_outbox);
            Assert.Equal(4, sent.Length);
            // Command identifiers count up across panels: 1 for the UdpCellular panel of account
            // 1001, then 2 for the Sms panel of account 1002.
            Assert.Contains($"\"sendingMethod\":\"UdpCellular\",\"panelAccount\":\"1001\",\"commandIdentifier\":1,\"commandCode\":\"GsmReceptionTestStart\",\"parameters\":{{\"mainIdentifier\":{gsmTest},\"numberOfSamples\":5}}", sent[0]);
            Assert.Contains("\"sendingMethod\":\"Sms\",\"panelAccount\":\"1002\",\"commandIdentifier\":2,\"commandCode\":\"ControlLockDeviceStatusCommand\",\"parameters\":{\"deviceId\":7,\"commandState\":1}", sent[1]);
            Assert.Contains("\"commandCode\":\"ModifyPanelTimeZoneData\",\"parameters\":{\"timeZoneId\":5,\"timeZoneOffSet\":60}", sent[2]);
            // Ending the installation test with success stores Success as panel 1's install
            // status.
            Assert.Equal("Success", SqlDataAccess.Scalar<string>("SELECT InstallStatus FROM Panels WHERE PanelId = 1"));
            // The command executor accepts a result reported for the command sent with identifier
            // 2.
            Assert.True(IocManager.Instance.Resolve<WeR.Infrastructure.Interfaces.Api.IFacadeCommandsExecutor>().SetCommandResult(2, "2", "801 done"));
        }

        [Fact]
        public void A_command_to_an_account_without_panel_or_too_long_for_an_SMS_fails_with_the_reason()
        {
            // Account 9999 has no panel, so PanelNotFound is raised.
            var noPanel = Assert.Throws<BaseServerException>(() => _handler.SendDataSynchronisationCommand("9999"));
            // Panel 2 sends by Sms, and 200 characters of text make the command too long for one.
            var tooLong = Assert.Throws<BaseServerException>(() => _handler.SendCommandText("1002", 2, "BEEP", new string('x', 200)));

            Assert.Equal(ResponseCode.PanelNotFound, noPanel.Response);
            Assert.Equal(ResponseCode.GenericError, tooLong.Response);
            Assert.Contains("too long for an SMS", tooLong.Message);
            // Neither refused command created the outbox file.
            Assert.False(File.Exists(_outbox));
        }
    }
}
