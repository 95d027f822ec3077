/*
 * Tests account registration against the test database through the account handler resolved from
 * IocManager.Instance. Vendor seeds one vendor with a serial range, two free account numbers and
 * three packages: one for an alarm centre, one for e-mail monitoring and one with neither.
 * Registration builds the request each test sends. AlarmCentre starts a local HTTP receiver and
 * stores its URL as the connection setting, so registration and activation calls reach it. The
 * tests check the requests the centre gets, the stored account status and resident, mail to the
 * monitoring station, the refusal codes, and a retried activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Adl.Tests.Infrastructure;
using BL.Maintenance.ADLAccounts;
using BL.Users.User;
using WeR.DataAccess;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.MonitoringStation;
using Xunit;

namespace Adl.Tests.Users
{
    /// <summary>
    /// Classes in this collection share IocManager.Instance and the database, and xUnit runs a
    /// collection's tests one at a time.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class AccountTests
    {
        /// <summary>Vendor 1, its time zone, serial range, account numbers, packages (alarm centre, e-mail, none) and settings.</summary>
        internal static void Vendor()
        {
            Container.Build();
            // The seed rows fix the facts the tests rely on. BleIBeacon serials 1000–1999 are in
            // range. A100 is handed out before A101. Only the first time zone is linked to the
            // vendor, so the second is refused. CENTRE points at the Affiliated station, MAIL at
            // the notifications station, and NONE at neither. Pending is the status for an account
            // not yet activated. The mail template's three placeholders are filled with the
            // account number, name and phone, as the e-mail test shows.
            TestDatabase.Execute(
                "INSERT INTO Vendors (VendorId, VendorName) VALUES (1, 'CareCo')",
                "INSERT INTO TimeZones VALUES (1, 'Europe/London', 'GMT'), (2, 'Asia/Tokyo', 'JST')",
                "INSERT INTO VendorTimeZones VALUES (1, 1)",
                "INSERT INTO VendorSerialRanges VALUES (1, 'BleIBeacon', 1000, 1999)",
                "INSERT INTO VendorAvailableAccounts (VendorId, AccountNumber) VALUES (1, 'A100'), (1, 'A101')",
                "INSERT INTO ServicePackages (VendorId, PackageCode, MonitoringStation, Affiliated) VALUES " +
                "(1, 'CENTRE', 'Affiliated', 'AffiliatedDefault'), (1, 'MAIL', 'NotificationsMonitoringStation', NULL), (1, 'NONE', NULL, NULL)",
                "INSERT INTO VendorSettings (VendorId, MonitoringStationPendingStatus, ResetPasswordFullLink, AffiliatedDefaultAccountCity, " +
                "NotificationMonitoringMailBodyTemplate, NotificationMonitoringMailSubject, NotificationMonitoringMailSender, NotificationMonitoringSendMailTo) " +
                "VALUES (1, 'Pending', 'https://care.example/reset?token={0}', 'Leeds', 'Monitor account {0} ({1}), phone {2}', 'New account', 'CareCo', 'station@care.example')",
                "INSERT INTO VendorAccountStatuses VALUES (1, 'Active', true), (1, 'Pending', false)");
        }

        /// <summary>
        /// Builds a vendor 1 request with one panel, one user and one BleIBeacon device. The device
        /// serial is given both as a string and as a decimal value of the same number. The phone
        /// keeps its space, and the tests show where it is removed and where it is not.
        /// </summary>
        internal static AddAccountAndChildren Registration(string package, string phone, long serial, string timeZone = "Europe/London") => new AddAccountAndChildren
        {
            AccountDetails = new AccountDetails { VendorId = 1, ServicePackageCode = package },
            Panels = new List<IAccountPanel> { new AccountPanel { TimeZone = timeZone } },
            Users = new List<IAccountUser> { new AccountUser { CellPhone = phone, FirstName = "Ada", LastName = "Lovelace" } },
            Devices = new List<IAccountDevice> { new AccountDevice { SerialNumber = serial.ToString(), HardwareDeviceType = AdlHardwareDeviceTypeEnum.BleIBeacon, DecimalSerialNumber = serial } }
        };

        /// <summary>The alarm centre, answering as told; the alarm-centre connection setting points at it.</summary>
        private static HttpReceiver AlarmCentre(Func<HttpReceiver.Request, HttpStatusCode> answer)
        {
            var centre = new HttpReceiver { Answer = answer };
            // The row's section and key match the CENTRE package's MonitoringStation and
            // Affiliated columns, which is how the alarm-centre package finds this receiver.
            TestDatabase.Execute($"INSERT INTO SystemParameters VALUES ('Affiliated', 'AffiliatedDefault', 'Url', '{centre.Url}')");
            return centre;
        }

        [Fact]
        public void A_registered_account_is_opened_at_the_alarm_centre_and_its_resident_pairs_a_new_device()
        {
            Vendor();
            // The centre answers GET with NotFound and every other request with OK.
            using var centre = AlarmCentre(request => request.Method == "GET" ? HttpStatusCode.NotFound : HttpStatusCode.OK);
            var accounts = IocManager.Instance.Resolve<IAccountHandler>();

            var result = accounts.RegisterAccount(Registration("CENTRE", "07700 900123", 1500));

            // The first registration takes the first free account number of the vendor.
            Assert.Equal((ResponseCode.Success, "A100"), (result.ResponseCode, result.AccountNumber));
            // The centre gets exactly two requests: create, then activate. The name is joined from
            // first and last name, the phone loses its space, and the city comes from the vendor
            // setting, since the registration gives none.
            Assert.Equal(new[] { "POST /accounts {\"Account\":\"A100\",\"Name\":\"Ada Lovelace\",\"Phone\":\"07700900123\",\"DevicePhone\":\"07700900123\",\"Address\":null,\"City\":\"Leeds\",\"State\":null,\"Zip\":null,\"AccountTemplate\":null}",
                "POST /accounts/A100/activate" }, centre.Requests.Select(o => o.ToString()));
            Assert.Equal("Active", SqlDataAccess.Scalar<string>("SELECT Status FROM Accounts WHERE AccountNumber = 'A100'"));
            // The resident's code is the account number with an AN_ prefix, and its time zone id
            // is 1, the vendor's own zone.
            Assert.Equal("Resident AN_A100 1", SqlDataAccess.Scalar<string>("SELECT u.Role || ' ' || u.ResidentCode || ' ' || u.TimeZoneId FROM Users u JOIN PanelUsers pu ON pu.UserId = u.UserId"));

            // Pairing with the resident's phone and a new serial adds the device to the existing
            // account's panel instead of opening a new account.
            var paired = accounts.PairNewPhoneToAccount(Registration("CENTRE", "07700 900123", 1501));

            Assert.Equal("A100", paired.AccountNumber);
            // Both serials sit on the account's panel, in the order they were added.
            Assert.Equal("1500 1501", SqlDataAccess.Scalar<string>("SELECT string_agg(Serial, ' ' ORDER BY Id) FROM Devices WHERE PanelId = (SELECT PanelId FROM Panels WHERE AccountNumber = 'A100')"));
        }

        [Fact]
        public void A_registration_the_vendor_cannot_take_is_refused()
        {
            Vendor();
            var accounts = IocManager.Instance.Resolve<IAccountHandler>();
            // This registration takes the phone and serial 1500, so the later requests that repeat
            // them collide.
            accounts.RegisterAccount(Registration("NONE", "07700 900123", 1500));

            // Returns the response code carried by the exception that a refused registration
            // throws.
            ResponseCode Refusal(AddAccountAndChildren registration) => Assert.Throws<BaseServerException>(() => accounts.RegisterAccount(registration)).Response;

            // Each refused request changes one thing from a valid one. The cases are: an unknown
            // package, a phone already in use, an already paired serial, serial 2500 outside
            // 1000–1999, and a time zone not linked to the vendor.
            Assert.Equal(ResponseCode.InvalidPackageCode, Refusal(Registration("GOLD", "07700 900999", 1600)));
            Assert.Equal(ResponseCode.MobilePhoneExists, Refusal(Registration("NONE", "07700 900123", 1600)));
            Assert.Equal(ResponseCode.DeviceIsAlreadyPaired, Refusal(Registration("NONE", "07700 900999", 1500)));
            Assert.Equal(ResponseCode.DeviceSerialNumberNotInVendorRange, Refusal(Registration("NONE", "07700 900999", 2500)));
            Assert.Equal(ResponseCode.InvalidTimeZone, Refusal(Registration("NONE", "07700 900999", 1600, "Asia/Tokyo")));
            // Pairing needs a resident with that phone, and no resident has it.
            Assert.Equal(ResponseCode.ResidenIdNotFound, Assert.Throws<BaseServerException>(() => accounts.PairNewPhoneToAccount(Registration("NONE", "07700 900999", 1600))).Response);
            // Refused registrations consume no account number: A101 is still the next free one.
            Assert.Equal("A101", IocManager.Instance.Resolve<IAccountsDataAccess>().GetVendorAvailableAccountNumber(1));
        }

        [Fact]
        public void A_package_monitored_by_e_mail_tells_the_vendors_monitoring_station()
        {
            Vendor();
            // MailBox points the program's SMTP settings at a local server for the length of the
            // test.
            using var mailBox = new MailBox();

            var result = IocManager.Instance.Resolve<IAccountHandler>().RegisterAccount(Registration("MAIL", "07700 900123", 1500));

            Assert.Equal(ResponseCode.Success, result.ResponseCode);
            // Received waits up to 5 s, since the program sends the mail in the background.
            var mail = Assert.Single(mailBox.Received(1));
            // The placeholders hold the account number, the joined name and the phone as given,
            // with its space, unlike the phone sent to the alarm centre.
            Assert.Equal(("New account", "station@care.example", "Monitor account A100 (Ada Lovelace), phone 07700 900123"), (mail.Subject, mail.To.Single().Address, mail.Body));
        }

        [Fact]
        public void An_account_the_alarm_centre_did_not_activate_stays_pending_until_a_retry_succeeds()
        {
            Vendor();
            // Every request to the centre fails with ServiceUnavailable.
            using var centre = AlarmCentre(request => HttpStatusCode.ServiceUnavailable);
            var result = IocManager.Instance.Resolve<IAccountHandler>().RegisterAccount(Registration("CENTRE", "07700 900123", 1500));
            // A failed activation does not throw from registration; it is reported in the response
            // code. The account stays at the vendor's pending status.
            Assert.Equal(ResponseCode.MonitoringStationFailedProvision, result.ResponseCode);
            Assert.Equal("Pending", SqlDataAccess.Scalar<string>("SELECT Status FROM Accounts WHERE AccountNumber = 'A100'"));

            // The station handler is resolved by the name that the CENTRE package gives in its
            // MonitoringStation column.
            var station = IocManager.Instance.Resolve<IMonitoringStationHandler>("Affiliated");
            // Activating directly, while the centre still fails, throws with the same code.
            Assert.Equal(ResponseCode.MonitoringStationFailedProvision, Assert.Throws<BaseServerException>(() => station.ActivateMonitoringStation("A100")).Response);

            // Changing Answer on the same receiver lets the retry succeed without changing the
            // stored URL.
            centre.Answer = request => HttpStatusCode.OK;
            station.ActivateMonitoringStation("A100");

            Assert.Equal("Active", SqlDataAccess.Scalar<string>("SELECT Status FROM Accounts WHERE AccountNumber = 'A100'"));
            // The retry first asks for the account with a GET, then posts the activation.
            Assert.Equal("GET /accounts/A100", centre.Requests.Last(o => o.Method == "GET").ToString());
            Assert.Equal("POST /accounts/A100/activate", centre.Requests.Last().ToString());
        }

        [Fact]
        public void Only_an_account_of_an_alarm_centre_package_is_activated_there()
        {
            Vendor();
            // The account is registered with the package that names no monitoring station.
            IocManager.Instance.Resolve<IAccountHandler>().RegisterAccount(Registration("NONE", "07700 900123", 1500));

            var refusal = Assert.Throws<BaseServerException>(() => IocManager.Instance.Resolve<IMonitoringStationHandler>("Affiliated").ActivateMonitoringStation("A100"));

            // Activation at the alarm centre is refused for an account of a package without one.
            Assert.Equal(ResponseCode.MonitoringStationNotSupported, refusal.Response);
        }
    }
}
