/*
 * Exercises the notification side three ways: the start reading broker lines through
 * StartTests.Run, the push handler called directly, and named consumers fed built payloads. Each
 * fact writes its push traffic into a per-instance temp folder named by PushSharpOutbox and read
 * back with Outbox as one JSON object per line. Panel seeds panel 30 with five users, their apps
 * and push tokens and the three push services' settings, Wants adds a per-event preference, and
 * Notification builds one broker line. Dispose clears the variable and deletes the folder after
 * each fact.
 */
using System.IO;
using System.Linq;
using Adl.Tests.Infrastructure;
using Adl.Tests.Start;
using Adl.Tests.Users;
using BL.Notifications.Duplex;
using BL.Parsing.ServerEvents;
using BL.Settings.Adl.Alerts.CloseEvents;
using Newtonsoft.Json.Linq;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads.ClientUpdates;
using WeR.DataAccess;
using WeR.Infrastructure.ClientUpdates;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using Xunit;

namespace Adl.Tests.Notifications
{
    /// <summary>
    /// BL.Notifications: alert notifications (SMS, e-mail, push) from the start, push alerts, group pushes and their
    /// feedback, client updates; the push stand-in's outbox and a Pushy receiver on 127.0.0.1.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class NotificationJobsTests : IDisposable
    {
        /// <summary>
        /// A new folder for each fact, since xUnit creates the class once per fact.
        /// </summary>
        private readonly string _outbox = Directory.CreateTempSubdirectory("push-outbox").FullName;

        /// <summary>
        /// Set in the constructor, before any fact code runs.
        /// </summary>
        public NotificationJobsTests() => Environment.SetEnvironmentVariable("PushSharpOutbox", _outbox);

        public void Dispose()
        {
            // The variable is cleared before the folder goes, and the recursive delete also
            // removes the certificate and expired.txt written into it.
            Environment.SetEnvironmentVariable("PushSharpOutbox", null);
            Directory.Delete(_outbox, true);
        }

        /// <summary>
        /// Panel 30 (account 1001 of vendor CareCo) of resident Ruth, last seen in the kitchen; caregivers Dan (en-US), Mia
        /// (fr-FR), Tom (a malformed phone number), Eli (of vendor TorviDex); their phones' push tokens and the push services.
        /// </summary>
        private static void Panel(string pushyUrl = "http://127.0.0.1:1/", string certificate = null) => TestDatabase.Execute(
            "INSERT INTO Languages VALUES (2, 'fr-FR')",
            "INSERT INTO Vendors (VendorId, VendorName, VendorExternalId) VALUES (7, 'CareCo', 'CareCo'), (8, 'TorviDex', 'TorviDex')",
            "INSERT INTO VendorNames VALUES (7, 2, 'CareCo France')",
            "INSERT INTO Accounts (AccountNumber, VendorId) VALUES ('1001', 7)",
            "INSERT INTO Panels (PanelId, AccountNumber, ServicePackage) VALUES (30, '1001', 6)",
            "INSERT INTO Users (UserId, FirstName, LastName, Email, MobilePhone, Role, LanguageId, VendorId, Address) VALUES " +
            "(1, 'Ruth', 'Levi', NULL, NULL, 'Resident', 1, 7, '12 Elm Road'), (2, 'Dan', 'Levi', 'dan@example.org', '+15550101', 'CAREGIVER', 1, 7, NULL), " +
            "(3, 'Mia', 'Roux', 'mia@example.org', '+33612345678', 'CAREGIVER', 2, 7, NULL), (4, 'Tom', 'Levi', NULL, '12ab', 'CAREGIVER', 1, 7, NULL), " +
            "(5, 'Eli', 'Cohen', NULL, NULL, 'CAREGIVER', 1, 8, NULL)",
            "INSERT INTO PanelUsers (PanelId, UserId) VALUES (30, 1), (30, 2), (30, 3), (30, 4), (30, 5)",
            "INSERT INTO Devices (PanelId, DeviceId, DeviceIdentifier, Label) VALUES (30, 3, 'd3', 'Kitchen')",
            "INSERT INTO ActvtTbl (CpId, ActvtDevId, iDevRoomId, DateTime) VALUES (30, 3, 3, '2024-05-01 07:55'), (30, 1, NULL, '2024-05-01 06:10')",
            "INSERT INTO MobileApplications (Id, UserId, PanelId, ApplicationType, DeviceIdentifier) VALUES " +
            "(1, 2, 30, 'care', 'p1'), (2, 3, 30, 'care', 'p2'), (3, 4, 30, 'care', 'p3'), (4, 4, 30, 'care', 'p4'), (5, 5, 30, 'care', 'p5'), (6, 1, 30, 'care', 'p6')",
            "INSERT INTO MobilePushTokens (MobileApplicationId, PushType, PushToken) VALUES " +
            "(1, 'Fcm', 'fcm-dan'), (2, 'Pushy', 'pushy-mia'), (3, 'Apns', 'ab12cd'), (4, 'Apns', 'not a token'), (5, 'Fcm', 'fcm-eli'), (6, 'Fcm', 'fcm-ruth')",
            $"INSERT INTO PushNotificationConfigurations VALUES ('Fcm', 'care', 'http://127.0.0.1:1/fcm', 'fcm-key', NULL, NULL), " +
            $"('Pushy', 'care', '{pushyUrl}push?api_key={{0}}', 'pushy-key', NULL, NULL), ('Apns', 'care', NULL, NULL, '{certificate}', 'secret')");

        /// <summary>The APNs certificate file (in the outbox folder) that the push services' configuration can name.</summary>
        private string Certificate()
        {
            // Kept in the outbox folder so Dispose deletes it; its path goes into the APNs row of
            // PushNotificationConfigurations.
            var file = Path.Combine(_outbox, "apns.p12");
            File.WriteAllText(file, "certificate");
            return file;
        }

        /// <summary>
        /// The event goes in by its integer value.
        /// </summary>
        private static string Wants(int userId, EHCP_EVENT ehcpEvent) =>
            $"INSERT INTO NotificationPreferences VALUES ({userId}, 30, {(int)ehcpEvent}, 'Alert')";

        private List<JObject> Outbox(string service)
        {
            var file = Path.Combine(_outbox, service + ".jsonl");
            // No file means the service sent nothing: an empty list instead of an exception.
            return File.Exists(file) ? File.ReadAllLines(file).Select(JObject.Parse).ToList() : new List<JObject>();
        }

        /// <summary>
        /// $$ makes {{type}} an interpolation and single braces literal; the space before the
        /// closing quotes keeps the JSON's last quote apart from them, and the four appended braces
        /// close SpecificEvent, AlertMsg, the payload and the envelope. Each line ends in a newline
        /// so several can be joined into one input.
        /// </summary>
        private static string Notification(string type, string alertType, string label = "Pendant") =>
            $$"""{"channel":"AlertHandlerNotifications","messageType":"INotificationMessagePayload","payload":{"NotificationType":"{{type}}","CpId":30,"AlrtSubType":"{{alertType}}","AlertDateTime":"2024-05-01T08:12:00","DeviceLabel":"{{label}}","GenericParam":"","AlertMsg":{"$type":"WeR.Infrastructure.Entites.AlertMsg, Adl","PanelId":30,"panelAccount":"1001","VendorId":7,"ServicePackage":{"Id":1},"SpecificEvent":{"$type":"BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, Adl","ehcpEvent":"EHCP_PANIC_ALARM" """ + "}}}}\n";

        [Fact]
        public void An_alert_goes_by_sms_email_and_push_to_the_users_who_take_it_each_in_their_language()
        {
            // The SMS gateway's JSONL file, named to the start through SmsGatewayOutbox.
            var sms = Path.Combine(_outbox, "sms.jsonl");
            TestDatabase.Use();
            // Collects mail sent during the fact; disposed when the fact ends.
            using var mailBox = new MailBox();
            Panel();
            // Only user 2 wants the panic event; SMS rows go to users 2, 3 and 4, email rows to
            // user 2 under entity type 13 and user 5 under another type, and English and French
            // resources are seeded for languages 1 and 2.
            TestDatabase.Execute(Wants(2, EHCP_EVENT.EHCP_PANIC_ALARM),
                "INSERT INTO PanelUserNotifications VALUES (30, 2, 'SMS', 13), (30, 3, 'SMS', 13), (30, 4, 'SMS', 13), (30, 2, 'EMAIL', 13), (30, 5, 'EMAIL', 4)",
                "INSERT INTO ResourcesLocalized (ResourceKey, Value, EntityType, LanguageId) VALUES ('label_notification', 'Alert from {0}', 13, 1), " +
                "('label_related', 'about {0}', 13, 1), ('E_ALERT_TYPE_PANIC', 'Panic button pressed on {0}', 13, 1), ('label_notification', 'Alerte de {0}', 13, 2), " +
                "('label_related', 'concernant {0}', 13, 2), ('E_ALERT_TYPE_PANIC', 'Bouton panique sur {0}', 13, 2), ('CONTROL_PANEL', 'control panel', 1, 1), ('CONTROL_PANEL', 'centrale', 1, 2), " +
                "('AlertMailTemplate', '#?SAlertName?# #?Timestamp?#\r\n#?AtHome?# #?SlastLoc?#\r\n#?SUser?#, #?Address?#', 9, 1), " +
                "('label_subject', '{0}: alert for {1}', 2, 1), ('E_ALERT_TYPE_PANIC', 'Panic ({1})', 2, 1), ('label_at', 'at', 2, 1), ('label_LastLocation', 'Last seen', 2, 1)");

            // Four lines: SMS with the control panel's resource label, Email and Push with the
            // pendant, and SMS for an alert type with no resource.
            var (output, exitCode) = StartTests.Run(Notification("SMS", "E_ALERT_TYPE_PANIC", "#{c}CONTROL_PANEL") + Notification("Email", "E_ALERT_TYPE_PANIC") +
                Notification("Push", "E_ALERT_TYPE_PANIC") + Notification("SMS", "AlertUnknown"), ("SmsGatewayOutbox", sms));

            Assert.Equal(0, exitCode);
            // All four messages, the unknown alert type included, report Ok.
            Assert.Equal(4, output.Split('\n').Count(o => o == "NotificationHandler: Ok"));
            Assert.Contains("SmsMessageSenderConsumer: PayloadNotSupported", output);
            // the control panel's label in each caregiver's language
            Assert.Equal(new[] { ("+15550101", "Alert from CareCo. about Ruth Levi. Panic button pressed on control panel. "),
                    ("+33612345678", "Alerte de CareCo France. concernant Ruth Levi. Bouton panique sur centrale. ") },
                File.ReadAllLines(sms).Select(JObject.Parse).Select(o => ((string)o["phoneNumber"], (string)o["message"])).OrderBy(o => o.Item1));
            // One mail, to user 2, the only user with an EMAIL row of type 13 and an address.
            var mail = Assert.Single(mailBox.Received(1));
            // Subject from label_subject: the vendor's name for {0}, the resident's full name for
            // {1}.
            Assert.Equal(("dan@example.org", "CareCo: alert for Ruth Levi"), (mail.To.Single().Address, mail.Subject));
            // The template's #?SAlertName?# becomes 'Panic ({1})' with the device label, followed
            // by 'at' and the en-US timestamp.
            Assert.StartsWith("Panic (Pendant) at 5/1/2024", mail.Body);
            // The 07:55 ActvtTbl row of device 3, shown with that device's label.
            Assert.Contains("Last seen: Kitchen 5/1/2024 7:55", mail.Body);
            Assert.EndsWith("Ruth Levi, 12 Elm Road", mail.Body);
            // One FCM push, to user 2's token: the body is the English SMS text with the pendant
            // as label, and no other user wants this event.
            var push = Assert.Single(Outbox("fcm"));
            Assert.Equal(("fcm-dan", "Alert from CareCo. about Ruth Levi. Panic button pressed on Pendant. "), ((string)push["to"], (string)push["notification"]["body"]));
        }

        [Fact]
        public void An_alert_from_the_parsers_channel_is_emailed_with_its_accounts_vendors_template()
        {
            TestDatabase.Use();
            using var mailBox = new MailBox();
            Panel();
            // Adds a service package for vendor 7, an on-duty user 6, the resident's sos
            // preference, user 2's email row, and two mail templates: one for any vendor and one
            // for vendor 7.
            TestDatabase.Execute("INSERT INTO ServicePackages (ServicePackageId, VendorId, PackageCode) VALUES (4, 7, 'Basic')", "UPDATE Accounts SET ServicePackageId = 4",
                "INSERT INTO Users (UserId, Role) VALUES (6, 'SysODuty')", "INSERT INTO PanelUsers (PanelId, UserId) VALUES (30, 6)",
                "UPDATE PanelUsers SET AlertPreferences = '{\"sos\":true}' WHERE UserId = 1", "INSERT INTO PanelUserNotifications VALUES (30, 2, 'EMAIL', 13)",
                "INSERT INTO ResourcesLocalized (ResourceKey, Value, EntityType, LanguageId, VendorId) VALUES ('AlertMailTemplate', 'Any vendor', 9, 1, NULL), " +
                "('AlertMailTemplate', 'CareCo: #?SUser?#, #?Address?#', 9, 1, 7), ('label_subject', '{0}: alert for {1}', 2, 1, NULL)");
            // the parser's alert carries its panel and account, no vendor or service package
            const string alert = """{"channel":"ParserToAlertHandler","messageType":"IAlertRtProcServerMessagePayload","payload":{"iCpId":30,"iDevId":3,"dTime":"2024-05-01T10:01:00","originalMsg":"1001 MED","HealthCareEventsMessage":{"$type":"WeR.Infrastructure.Entites.AlertMsg, Adl","PanelId":30,"panelAccount":"1001","AlertRawId":"22222222-2222-2222-2222-222222222222","PanelTime":"2024-05-01T10:01:00","SpecificEvent":{"$type":"BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, Adl","ehcpEvent":"EHCP_MEDICAL_EMERGENCY_BUTTON_PRESSED","deviceNumber":3}}}}""";

            // The start reads one line and runs under en_US.UTF-8; its output is not checked here.
            var (_, exitCode) = StartTests.Run(alert + "\n", ("LANG", "en_US.UTF-8"));

            Assert.Equal(0, exitCode);
            var mail = Assert.Single(mailBox.Received(1));
            // Vendor 7's template is used, not the one with no vendor.
            Assert.Equal(("dan@example.org", "CareCo: alert for Ruth Levi", "CareCo: Ruth Levi, 12 Elm Road"), (mail.To.Single().Address, mail.Subject, mail.Body.TrimEnd()));
        }

        [Fact]
        public void A_push_alert_reaches_the_phones_of_the_users_who_want_the_event_by_their_push_services_and_refused_tokens_are_forgotten()
        {
            // The fact calls the push handler directly, so it builds the container itself.
            Container.Build();
            // Receives the Pushy request; its Url replaces the default Pushy endpoint in Panel.
            using var pushy = new HttpReceiver();
            Panel(pushy.Url, Certificate());
            // Users 2 to 5 want fire alerts, the resident only panic, and user 5 doors too; user
            // 5's vendor 8 has its own fire and door texts under entity type 10.
            TestDatabase.Execute(Wants(2, EHCP_EVENT.FIRE_ALERT), Wants(3, EHCP_EVENT.FIRE_ALERT), Wants(4, EHCP_EVENT.FIRE_ALERT), Wants(5, EHCP_EVENT.FIRE_ALERT),
                Wants(1, EHCP_EVENT.EHCP_PANIC_ALARM), Wants(5, EHCP_EVENT.DOOR), "INSERT INTO ResourcesLocalized (ResourceKey, Value, EntityType, LanguageId, VendorId) VALUES " +
                "('FIRE_ALERT', 'Smoke in {0}', 10, 1, 8), ('DOOR', 'Door opened: {0}', 10, 1, 8)");

            // Each alert carries its zone as ZoneName, the device label Hall and a plain body;
            // both are sent for panel 30.
            foreach (var (ehcpEvent, body, zone) in new[] { (EHCP_EVENT.FIRE_ALERT, "Smoke detected", "Kitchen"), (EHCP_EVENT.DOOR, "Door opened", "Front door") })
                IocManager.Instance.Resolve<IPushNotificationHandler>().SendPushNotificationAlert(new PushAlertMessageInputParametersDto
                {
                    PanelId = 30, MessageBody = body, DeviceLabel = "Hall",
                    AlertMsg = new AlertMsg
                    {
                        PanelId = 30, SpecificEvent = new EHCP_EVENT_MESSAGE { ehcpEvent = ehcpEvent },
                        AlertAttributes = new AlertAttributeCollection { new NotificationParameter { Key = AlertAttributeTypeEnum.ZoneName, Value = zone } }
                    }
                });

            // Dan by the default builder (the SMS text), Eli of vendor TorviDex by its fire and door builders (the door's zone); Ruth wants no fire pushes
            Assert.Equal(new[] { ("fcm-dan", null, "Smoke detected"), ("fcm-eli", "CHL Alert!", "Smoke in Kitchen"), ("fcm-eli", "CHL Alert!", "Door opened: Front door") },
                Outbox("fcm").Select(o => ((string)o["to"], (string)o["notification"]["title"], (string)o["notification"]["body"])));
            // User 4 has two APNs apps wanting fire; only the token ab12cd is sent.
            Assert.Equal("ab12cd", (string)Assert.Single(Outbox("apns"))["token"]);
            // The URL's {0} received the Pushy key, and the body carries user 3's token with the
            // plain message.
            Assert.StartsWith("POST /push?api_key=pushy-key {\"to\":\"pushy-mia\",\"notification\":{\"body\":\"Smoke detected\"}", Assert.Single(pushy.Requests).ToString());
            // The token 'not a token' was refused, and its column is now NULL.
            Assert.Null(SqlDataAccess.Scalar<string>("SELECT PushToken FROM MobilePushTokens WHERE MobileApplicationId = 4"));
        }

        [Fact]
        public void A_group_push_wakes_the_phones_of_the_panels_not_held_back_and_the_feedback_check_records_the_dead_tokens()
        {
            Container.Build();
            // One line, the token the feedback check is expected to record for APNs.
            File.WriteAllText(Path.Combine(_outbox, "expired.txt"), "deadbeef\n");
            Panel(certificate: Certificate());
            // The resident's FCM token is held back for 60 minutes from now, so the group push
            // below skips it.
            TestDatabase.Execute("UPDATE MobilePushTokens SET DelayMinutes = 60, DelaySetUtc = now() AT TIME ZONE 'utc' WHERE PushToken = 'fcm-ruth'");
            // One consumer, resolved by name, takes both the group push and the feedback payload.
            var consumer = IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>("PushNotificationGroupDispatchMessageConsumer");
            var payloads = IocManager.Instance.Resolve<IServerMessagePayloadFactory>();
            // A group push to the care app's FCM tokens over the panel range 30 to 31.
            var group = payloads.Build<IPushNotificationPanelGroupsServerMessagePayload>();
            (group.ApplicationId, group.PushType, group.StartPanelId, group.EndPanelId) = ("care", PushTypes.Fcm, 30, 31);
            // A feedback check of APNs tokens over the same range.
            var feedback = payloads.Build<IPushNotificationFeedbackServerMessagePayload>();
            (feedback.ApplicationId, feedback.PushType, feedback.StartPanelId, feedback.EndPanelId) = ("care", PushTypes.Apns, 30, 31);

            Assert.Equal(MessageConsumerResponseTypes.Ok, consumer.HandleMessage(group).ResponseType);
            Assert.Equal(MessageConsumerResponseTypes.Ok, consumer.HandleMessage(feedback).ResponseType);

            // A single FCM request lists both remaining tokens in registration_ids; the resident's
            // held-back token is absent.
            Assert.Equal(new[] { "fcm-dan", "fcm-eli" }, Assert.Single(Outbox("fcm"))["registration_ids"].Select(o => (string)o));
            // The dead token from expired.txt, stored with its push type.
            Assert.Equal("Apns deadbeef", SqlDataAccess.Scalar<string>("SELECT PushType || ' ' || Token FROM PushNotificationFeedback"));
        }

        [Fact]
        public void Client_updates_of_a_panels_tests_are_handed_to_the_clients_channel()
        {
            Container.Build();
            // Four client-update payloads of panel 30: start, GSM reception, device detection and
            // end.
            var payloads = IocManager.Instance.Resolve<IServerMessagePayloadFactory>();
            var start = payloads.Build<IPanelTestModeStartStatusClientUpdatePayload>();
            (start.PanelId, start.StartTrigger, start.TimeLimit) = (30, 1, 15);
            var gsm = payloads.Build<IGsmReceptionTestClientUpdatePayload>();
            (gsm.PanelId, gsm.TestSequenceId, gsm.RssiLevel) = (30, 4, -71);
            var device = payloads.Build<IDeviceDetectionTestResultClientUpdatePayload>();
            (device.PanelId, device.DeviceId, device.IsBatteryLow, device.RfLevel) = (30, 3, true, 6);
            var end = payloads.Build<IPanelTestModeEndStatusClientUpdatePayload>();
            end.PanelId = 30;
            var consumer = IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>("ClientUpdatesService");
            // Updates reach the fact through the event of the shared
            // ClientUpdatesServiceEventsHelper instance; the handler is removed in finally so no
            // later fact adds to this list.
            var updates = new List<UserUpdate>();
            EventHandler<UserUpdate> listen = (_, update) => updates.Add(update);
            ClientUpdatesServiceEventsHelper.Instance.UserUpdateArrived += listen;
            try
            {
                // Each client update is accepted; an SMS payload is refused as not supported by
                // this consumer.
                Assert.All(new IServerMessagePayload[] { start, gsm, device, end },
                    o => Assert.Equal(MessageConsumerResponseTypes.ConsumeSucceeded, consumer.HandleMessage(o).ResponseType));
                Assert.Equal(MessageConsumerResponseTypes.PayloadNotSupported, consumer.HandleMessage(payloads.Build<ISmsMessagePayload>()).ResponseType);
            }
            finally
            {
                ClientUpdatesServiceEventsHelper.Instance.UserUpdateArrived -= listen;
            }

            // Updates arrive in the order the payloads were handled, each with its own event name.
            Assert.Equal(new[] { "ClientUpdateTestModeStatusStart", "ClientUpdateTestGsmReceiption", "ClientUpdateTestDeviceDetection", "ClientUpdateTestModeStatusEnd" },
                updates.Select(o => o.EventName));
            Assert.All(updates, o => Assert.Equal(30, o.PanelId));
            // Trigger, time limit, RSSI and the device's values carry over unchanged.
            Assert.Equal((1, 15, -71), (((TestModeStartUserUpdate)updates[0]).StartTrigger, ((TestModeStartUserUpdate)updates[0]).TimeLimit, ((GsmTestUserUpdate)updates[1]).RssiLevel));
            var detection = (DeviceDetectionUserUpdate)updates[2];
            Assert.Equal((3, true, 6), (detection.DeviceId, detection.IsBatteryLow, detection.RfLevel));
        }
    }
}
