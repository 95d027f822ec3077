/*
 * Runs the whole program through StartTests.Run on a string of newline-separated channel messages
 * plus settings, then checks its exit code, its output and what the receivers got. Each test makes
 * a fresh database and inserts the class rows in Classes, its subscribers and their panels. It
 * points the transmitters at an HttpReceiver, and in the first test also at an SMTP server from
 * netDumbster. The first test follows five alerts through filters, formatters and transmitters;
 * the other two follow a failing subscriber's retries, first without and then with a heartbeat.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using Adl.Tests.Infrastructure;
using Adl.Tests.Start;
using LORRITOR.EventUploader.BE.Filters;
using netDumbster.smtp;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Adl.Tests.EventUploader
{
    /// <summary>
    /// The event uploader run from the start: the alert handler's copies of alerts on the channel "AlertHandler"; the
    /// subscribers, their filters, formatters and transmitters in the database; receivers on 127.0.0.1.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class EventUploaderTests
    {
        /// <summary>
        /// Maps ids to class names for the subscriber rows to refer to. Formatter 3 is the one
        /// marked Heartbeat, and filter 1 names a class that exists only in the DLL
        /// ExtensionsContainer builds.
        /// </summary>
        private const string Classes =
            "INSERT INTO EupFormatters VALUES (1, 'LORRITOR.EventUploader.Formatters.EupHcEventsApi.EventsApiFormatter', 'Event'), " +
            "(2, 'LORRITOR.EventUploader.Formatters.Affiliated.AffiliatedFormatter', 'Event'), (3, 'LORRITOR.EventUploader.Formatters.Affiliated.HBAffiliatedFormatter', 'Heartbeat'), " +
            "(4, 'LORRITOR.EventUploader.Formatters.Answerlink.AnswerlinkFormatter', 'Event');" +
            "INSERT INTO EupTransmitters VALUES (1, 'LORRITOR.EventUploader.Transmitters.DefaultJsonTransmitter'), " +
            "(2, 'LORRITOR.EventUploader.Transmitters.Affiliated.AffiliatedTransmitter'), (3, 'LORRITOR.EventUploader.Transmitters.Email.EmailTransmitter');" +
            "INSERT INTO EupFilters VALUES (1, 'Acme.EupExtensions.PassFilter'), (2, 'LORRITOR.EventUploader.BE.Filters.JsonFilter'), " +
            "(3, 'LORRITOR.EventUploader.Filters.MobileWhiteListFilter.MobileWhiteListFilter'), (4, 'LORRITOR.EventUploader.Filters.AgeFilter.AgeFilter')";

        /// <summary>
        /// The heartbeat ids are spliced into the SQL as text, so the default NULL leaves them
        /// empty and "3" inserts the number 3; the name column is EupSubscriber followed by the id.
        /// </summary>
        private static string Subscriber(int id, int formatter, int transmitter, string heartbeatFormatter = "NULL", string heartbeatTransmitter = "NULL") =>
            $"INSERT INTO EupSubscribers VALUES ({id}, {formatter}, {transmitter}, {heartbeatFormatter}, {heartbeatTransmitter}, 'System.String', 'System.String', " +
            $"'EupSubscriber{id}', 'Publisher', 'EventUploader', 'Tests', '{id}')";

        /// <summary>The alert handler's copy of an alert of the panel (account 4400 + panel) for the event uploader.</summary>
        private static string Alert(int panelId, string eventCode, DateTime received) =>
            $$"""{"channel":"AlertHandler","messageType":"IEupHealthCareServerMessagePayload","payload":{"PanelId":{{panelId}},"AccountId":{{4400 + panelId}},"EventCode":"{{eventCode}}","HealthCareEventsMessage":{"$type":"WeR.Infrastructure.Entites.AlertMsg, Adl","DeviceLabel":"Pendant","PanelUtcTime":"{{received:s}}","ServerUtcTime":"{{received:s}}" """ + "}}}\n";

        /// <summary>
        /// The EupDlls container (a folder, see stubs/StorageAccount) with a subscriber's own filter: a DLL made here whose
        /// PassFilter is a DefaultFilter.
        /// </summary>
        private static string ExtensionsContainer()
        {
            // A new temporary folder is made on each call, so every run gets its own copy of the
            // DLL.
            var folder = Directory.CreateTempSubdirectory("eupdlls").FullName;
            // The assembly is named as the filter row's namespace and is built against the core
            // library that holds object.
            var assembly = new PersistedAssemblyBuilder(new AssemblyName("Acme.EupExtensions"), typeof(object).Assembly);
            // PassFilter only derives from DefaultFilter and adds nothing, so it behaves exactly
            // as DefaultFilter does.
            var type = assembly.DefineDynamicModule("Acme.EupExtensions").DefineType("Acme.EupExtensions.PassFilter", TypeAttributes.Public, typeof(DefaultFilter));
            type.DefineDefaultConstructor(MethodAttributes.Public);
            // The type must be completed before the assembly can be saved.
            type.CreateType();
            assembly.Save(Path.Combine(folder, "Acme.EupExtensions.dll"));
            return folder;
        }

        /// <summary>
        /// The test's own settings come first, then the DLL folder and two URLs on the receiver.
        /// Subscriber 1's transmitter posts under the path /events and the affiliated transmitters
        /// post under /centre.
        /// </summary>
        private static (string Output, int ExitCode) Run(string input, HttpReceiver receiver, params (string Name, string Value)[] settings) =>
            StartTests.Run(input, settings.Concat(new[]
            {
                ("EupDlls", ExtensionsContainer()),
                ("EUP_DefaultJsonTransmitter__1__Url", receiver.Url + "events"),
                ("Affiliated__AffiliatedDefault__Url", receiver.Url + "centre")
            }).ToArray());

        [Fact]
        public void An_alert_copy_reaches_the_subscribers_of_its_panel_through_their_filters_formatters_and_transmitters()
        {
            using var receiver = new HttpReceiver();
            // The mail server listens on the loopback address at a free port, which is passed
            // below as the e-mail transmitter's SmtpPort.
            using var smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
            TestDatabase.Use();
            // Subscriber 1 uses the events API formatter, the JSON transmitter and all four
            // filters. Subscriber 2 uses the affiliated formatter and transmitter with no filters,
            // and subscriber 3 uses the Answerlink formatter and the e-mail transmitter. Panel 10
            // feeds subscribers 1 and 2, panel 11 feeds 1 and 3, and panel 12 feeds none.
            TestDatabase.Execute(Classes, Subscriber(1, 1, 1), Subscriber(2, 2, 2), Subscriber(3, 4, 3),
                "INSERT INTO EupSubscriberFilters VALUES (1, 1, 1), (1, 2, 2), (1, 3, 3), (1, 4, 4)",
                "INSERT INTO EupPanelSubscribers VALUES (10, 1), (10, 2), (11, 1), (11, 3)");
            // All alerts share one timestamp except the fall alert, which is two hours old and so
            // past the 60-minute MaxAgeMinutes.
            var now = DateTime.UtcNow;

            // Subscriber 1 gets four alerts. The keep-alive fails the event white list, the fall
            // fails the age filter, and panel 11's panic fails the panel white list [10], which
            // leaves only panel 10's panic.
            var (output, exitCode) = Run(
                Alert(10, "EHCP_PANIC_ALARM", now) + Alert(10, "EHCP_KEEP_ALIVE", now) + Alert(11, "EHCP_PANIC_ALARM", now) +
                Alert(10, "EHCP_POSSIBLE_FALL_DETECTED", now.AddHours(-2)) + Alert(12, "EHCP_PANIC_ALARM", now),
                receiver,
                ("EUP_JsonFilter__1__FilterMode", "Whitelist"),
                ("EUP_JsonFilter__1__FilterData", """[{"EventCode":"EHCP_PANIC_ALARM"},{"EventCode":"EHCP_POSSIBLE_FALL_DETECTED"}]"""),
                ("EUP_MobileWhiteListFilter__1__WhiteList", "[10]"),
                ("EUP_AgeFilter__1__MaxAgeMinutes", "60"),
                ("EUP_DefaultJsonTransmitter__1__UserName", "eup"),
                ("EUP_DefaultJsonTransmitter__1__Password", "secret"),
                ("EUP_DefaultJsonTransmitter__1__AuthenticationType", "Basic"),
                ("EmailTransmitterConfiguration__3__SmtpServer", "127.0.0.1"),
                ("EmailTransmitterConfiguration__3__SmtpPort", smtp.Configuration.Port.ToString()),
                ("EmailTransmitterConfiguration__3__EnableSsl", "false"),
                ("EmailTransmitterConfiguration__3__User", ""),
                ("EmailTransmitterConfiguration__3__Passwd", ""),
                ("EmailTransmitterConfiguration__3__MailSenderAddress", "eup@adl.local"),
                ("EmailTransmitterConfiguration__3__MailFormat", "text"),
                ("EUP_EmailTransmitter__3__Recipients", "operators@answering.local"));

            Assert.Equal(0, exitCode);
            // Five Ok results come from five alerts, counting panel 12's, which no subscriber
            // takes.
            Assert.Equal(5, Regex.Matches(output, "EventUploader: Ok").Count);
            // subscriber 1 (events API, basic authentication): only panel 10's panic passes the event white list, the panel white list and the age
            var request = Assert.Single(receiver.Requests, o => o.Path == "/events");
            // Basic authentication sends the Base64 of the ASCII user name, a colon and the
            // password.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("eup:secret")), request.Authorization);
            var sent = JObject.Parse(request.Body);
            // The account 4410 is 4400 + 10 as Alert builds it, and the device label arrives under
            // Event.
            Assert.Equal((10, 4410, "EHCP_PANIC_ALARM", "Pendant"),
                ((int)sent["PanelId"], (int)sent["AccountId"], (string)sent["EventCode"], (string)sent["Event"]["DeviceLabel"]));
            // subscriber 2 (alarm centre, no filters): every alert of panel 10, under its account
            Assert.Equal(new[] { "EHCP_PANIC_ALARM", "EHCP_KEEP_ALIVE", "EHCP_POSSIBLE_FALL_DETECTED" },
                receiver.Requests.Where(o => o.Path == "/centre/alarms/4410").Select(o => (string)JObject.Parse(o.Body)["EventCode"]));
            // subscriber 3 (answering service by e-mail): panel 11's alert
            var mail = Assert.Single(smtp.ReceivedEmail);
            // There is a single mail because only panel 11's panic reaches subscriber 3.
            Assert.Equal("operators@answering.local", Assert.Single(mail.ToAddresses).Address);
            // Account 4411 is 4400 + 11.
            Assert.Contains("Account: 4411\nPanel: 11\nEvent: EHCP_PANIC_ALARM\nDevice: Pendant",
                mail.MessageParts[0].BodyData);
        }

        [Fact]
        public void A_subscriber_without_heartbeat_goes_on_sending_past_too_many_failures()
        {
            var failingEvents = 3;
            // Because of the post-decrement, the counter reads 3, 2 and 1 on the first three
            // /events requests, which are answered 500. The fourth reads 0 and is answered 200.
            using var receiver = new HttpReceiver { Answer = request => request.Path == "/events" && failingEvents-- > 0 ? HttpStatusCode.InternalServerError : HttpStatusCode.OK };
            TestDatabase.Use();
            TestDatabase.Execute(Classes, Subscriber(1, 1, 1), "INSERT INTO EupPanelSubscribers VALUES (10, 1)");

            // MaxTransmissionErrors is 1, yet without a heartbeat sending is retried until it
            // succeeds.
            var (_, exitCode) = Run(Alert(10, "EHCP_PANIC_ALARM", DateTime.UtcNow), receiver,
                ("EUP_Subscriber__1__RetriesInterval", "300"), ("EUP_Subscriber__1__MaxTransmissionErrors", "1"));

            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "/events 500", "/events 500", "/events 500", "/events 200" }, receiver.Requests.Select(o => $"{o.Path} {o.Status}"));
        }

        [Fact]
        public void A_failed_sending_is_retried_and_after_too_many_failures_the_heartbeat_clears_the_error_state()
        {
            // Trace for /events: 2 is not <= 0 and drops to 1, which answers 204. Then 1 drops to
            // 0, which answers 500. Then 0 passes the <= 0 test, which answers 200. Every other
            // path gets 200.
            var failingEvents = 2;
            // the first answer, 204, is neither 200 nor 202: a failure as well
            using var receiver = new HttpReceiver { Answer = request => request.Path != "/events" || failingEvents-- <= 0 ? HttpStatusCode.OK
                : failingEvents == 1 ? HttpStatusCode.NoContent : HttpStatusCode.InternalServerError };
            TestDatabase.Use();
            // Subscriber 1 uses heartbeat formatter 3 (heartbeat affiliated) and transmitter 2
            // (affiliated).
            TestDatabase.Execute(Classes, Subscriber(1, 1, 1, heartbeatFormatter: "3", heartbeatTransmitter: "2"), "INSERT INTO EupPanelSubscribers VALUES (10, 1)");

            // The heartbeat formatter's CsNo 77001 shows up in the heartbeat's path under
            // /centre/broadcasts.
            var (_, exitCode) = Run(Alert(10, "EHCP_PANIC_ALARM", DateTime.UtcNow), receiver,
                ("EUP_Subscriber__1__RetriesInterval", "300"),
                ("EUP_Subscriber__1__MaxTransmissionErrors", "1"),
                ("EUP_Subscriber__1__ActivateHeartbeatOnError", "true"),
                ("EUP_Subscriber__1__HeartbeatQueueInterval", "100"),
                ("EUP_HBAffiliatedFormatter__1__CsNo", "77001"));

            Assert.Equal(0, exitCode);
            var requests = receiver.Requests.Select(o => $"{o.Path} {o.Status}").ToList();
            // two failures (the second one past MaxTransmissionErrors), the alarm centre's heartbeat, then the retry goes through
            Assert.Equal(new[] { "/events 204", "/events 500", "/events 200" }, requests.Where(o => o.StartsWith("/events")));
            // The heartbeat comes after both failures (index 2 or later) and before the accepted
            // event.
            Assert.InRange(requests.IndexOf("/centre/broadcasts/77001 200"), 2, requests.IndexOf("/events 200") - 1);
        }
    }
}
