/*
 * Runs the parsing jobs end to end against a seeded test database and the in-process broker. The
 * tests cover panel event lines through the start process, mobile application and paired-device
 * server events, external system events, panel information files, alert server messages, presence
 * rules with their saved awake-and-well state, and batch file results. Before each test the
 * container is built, the seed rows are inserted and the two broker queues are drained; each test
 * then acts through resolved services and asserts on the rows written and the messages queued.
 * Several tests repeat an input to check that the repeat adds no second alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Adl.Tests.Infrastructure;
using Adl.Tests.Start;
using BL.Parsing;
using BL.Parsing.Logic;
using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.DataAccess;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Account;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;
using WeR.Infrastructure.Interfaces.ServerEvent;
using Xunit;

namespace Adl.Tests.Parsing
{
    /// <summary>
    /// BL.Parsing's jobs through the container the start builds (the panel events through the start itself), on a
    /// panel A100 in Paris with a paired device epa-1, its vendor taking iControl events; what they publish is read
    /// from the in-process broker's queues.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class ParsingJobsTests
    {
        /// <summary>
        /// Besides A100, seeds B200 on vendor 2, which does not take iControl events, with panel 2
        /// and end points 0; A100's panel 1 starts with end points 7, and its resident's code R-77
        /// is the one the external events reference.
        /// </summary>
        public ParsingJobsTests()
        {
            Container.Build();
            TestDatabase.Execute(
                "INSERT INTO Vendors (VendorId, VendorName, SupportIControl) VALUES (1, 'Bralatra', true), (2, 'Other', false)",
                "INSERT INTO Accounts (AccountNumber, VendorId) VALUES ('A100', 1), ('B200', 2)",
                "INSERT INTO Users (UserId, Role, ResidentCode) VALUES (1, 'Resident', 'R-77'), (2, 'Resident', 'R-88')",
                "INSERT INTO PanelUsers (PanelId, UserId) VALUES (1, 1), (2, 2)",
                "INSERT INTO TimeZones VALUES (5, 'Europe/Paris', 'Paris')",
                "INSERT INTO Panels (AccountNumber, ServicePackage, TimeZoneId, CommunicationEndPoints) VALUES ('A100', 3, 5, 7), ('B200', 3, 5, 0)",
                "INSERT INTO Devices (PanelId, DeviceId, DeviceFamily, DeviceIdentifier, BaseDeviceType) VALUES (1, 7, 2, 'epa-1', 2)");
            // Takes and discards whatever the two queues already hold, so later Take calls in a
            // test see only what that test caused.
            BrokerQueue.Take<IServerMessagePayload>("ADLAlertHandler", 0);
            BrokerQueue.Take<IServerMessagePayload>("ParserMessageConsumer", 0);
        }

        /// <summary>
        /// Builds one newline-terminated JSON line for the start's input, always for account A100
        /// at a fixed panel UTC time, with OriginalMessage set to the account and code so the saved
        /// row can be matched back.
        /// </summary>
        private static string PanelEvent(string code, string qualifier, object data) => JsonConvert.SerializeObject(new
        {
            channel = "ParserActivities",
            messageType = "IAlertByteServerMessagePayload",
            payload = new { Account = "A100", PanelUtcTime = "2024-05-01T08:10:00", OriginalMessage = "A100 " + code, Event = new { EventTypeCode = code, EventTypeAdditionalData = qualifier, Data = data } }
        }) + "\n";

        [Fact]
        public void Panel_events_from_the_start_are_parsed_handled_by_the_extensions_and_passed_to_the_alert_handler()
        {
            TestDatabase.Execute("UPDATE PanelUsers SET AlertPreferences = '{\"excessiveActivity\":true}' WHERE PanelId = 1");
            // Four events: IT3, a TCF open on GSM, an unknown XYZ with no data, and an AAI from
            // device 7; three are parsed and XYZ is reported as PayloadNotSupported.
            var (output, exitCode) = StartTests.Run(
                PanelEvent("IT3", "", new { deviceNumber = 0 }) + PanelEvent("TCF", "A", new { Channel = "GSM" }) + PanelEvent("XYZ", "", null) + PanelEvent("AAI", "", new { deviceNumber = 7 }));

            Assert.Equal(0, exitCode);
            // Counts whole output lines, so exactly three parsed events are expected.
            Assert.Equal(3, output.Split('\n').Count(o => o == "ParserMessageConsumer: Ok"));
            Assert.Equal(0, SqlDataAccess.Scalar<int>("SELECT count(*) FROM ActvtAlrtStsTbl")); // an accelerometer report is no excessive activity
            Assert.Contains("ParserMessageConsumer: PayloadNotSupported", output);
            Assert.Contains("ADLAlertHandler: ", output);
            // The IT3 event is stored with its original message, found by account and panel UTC
            // time.
            Assert.Equal("A100 IT3", SqlDataAccess.Scalar<string>("SELECT OriginalMessage FROM DevicesStatusInformation WHERE AccountNumber = 'A100' AND PanelUtcTime = '2024-05-01 08:10'"));
            // The TCF fault on GSM changes A100's seeded end points from 7 to 6.
            Assert.Equal(6, SqlDataAccess.Scalar<int>("SELECT CommunicationEndPoints FROM Panels WHERE AccountNumber = 'A100'"));
        }

        [Fact]
        public void A_mobile_application_status_is_saved_and_split_into_its_status_events_whose_first_goes_to_the_alert_handler()
        {
            var handler = IocManager.Instance.Resolve<IServerEventHandler>();
            // The status is created through the factory so it has the ApplicationStatus type, then
            // filled for panel 1 with a two-hour gap between UTC and local time.
            var status = (IMobileApplicationStatusServerEvent)IocManager.Instance.Resolve<IServerEventFactory>().CreateServerEvent(ServerEventTypesEnum.ApplicationStatus);
            (status.PanelId, status.Account, status.DeviceId, status.UtcTime, status.LocalTime) = (1, "A100", "app-1", new DateTime(2024, 5, 1, 8, 0, 0), new DateTime(2024, 5, 1, 10, 0, 0));
            status.ApplicationStatus = new ApplicationStatus { ApplicationId = "app-1", BleService = BluetoothStatusTypes.Off, LocationServices = LocationStatusTypes.PERMISSION_ALLOWED };
            // One paired device, epa-1, the seeded device 7, with a low battery and a keep-alive
            // one minute before the status time.
            status.DevicesStatus = new() { new DevicePairedStatus { DeviceId = "epa-1", LastKeepAliveUtc = new DateTime(2024, 5, 1, 7, 59, 0), BatteryStatus = BatteryStatusEnum.Low9Volt } };

            handler.HandleNewEvent(status, null);

            // The status is split into four server events on the parser queue; they are sorted by
            // name because their order is not asserted.
            var events = BrokerQueue.Take<IServerMessagePayload>("ParserMessageConsumer", 0).Cast<IServerEventServerMessagePayload>().Select(o => o.ServerEvent).ToList();
            Assert.Equal(new[] { ServerEventTypesEnum.MobileApplicationLocationStatus, ServerEventTypesEnum.MobileBLEStatus, ServerEventTypesEnum.PairedDeviceBatteryStatus, ServerEventTypesEnum.PairedDeviceKeepAliveStatus },
                events.Select(o => o.EventType).OrderBy(o => o.ToString()).ToArray());
            // The status itself sends nothing to the alert handler.
            Assert.Empty(BrokerQueue.Take<IServerMessagePayload>("ADLAlertHandler", 0));

            var battery = events.Single(o => o.EventType == ServerEventTypesEnum.PairedDeviceBatteryStatus);
            handler.HandleNewEvent(battery, null);
            // The same battery event is handled a second time; the single alert expected below
            // shows the repeat adds none.
            handler.HandleNewEvent(battery, null);

            var alert = (IAlertRtProcServerMessagePayload)Assert.Single(BrokerQueue.Take<IServerMessagePayload>("ADLAlertHandler", 0));
            // Device 7 is the DeviceId the Devices table holds for epa-1, the identifier the
            // status used.
            Assert.Equal((1, 7, EHCP_EVENT.EPA_BATTERY), (alert.iCpId, alert.iDevId, alert.HealthCareEventsMessage.SpecificEvent.ehcpEvent));
            Assert.Equal(3, SqlDataAccess.Scalar<int>("SELECT count(*) FROM ServerEvents WHERE PanelId = 1"));
            // The battery level is kept per device identifier, as the enum's name.
            Assert.Equal("Low9Volt", SqlDataAccess.Scalar<string>("SELECT Status FROM PanelDeviceNotificationState WHERE DeviceIdentifier = 'epa-1'"));

            // a newer keep-alive of a device whose loss was never alerted: no communication restored
            var keepAlive = events.Single(o => o.EventType == ServerEventTypesEnum.PairedDeviceKeepAliveStatus);
            handler.HandleNewEvent(keepAlive, null);
            // Moving the time on by five minutes makes the second keep-alive newer than the first.
            keepAlive.UtcTime = keepAlive.UtcTime.AddMinutes(5);
            handler.HandleNewEvent(keepAlive, null);
            Assert.Empty(BrokerQueue.Take<IServerMessagePayload>("ParserMessageConsumer", 0));
        }

        [Fact]
        public void External_events_of_accounts_taking_them_are_saved_and_passed_to_the_alert_handler()
        {
            // Kafka input carries a batch in an icEvent array, while Pers input is one flat
            // object.
            var handler = IocManager.Instance.Resolve<IExternalSystemEventHandler>();
            // ts is milliseconds since the epoch, and the metaData's externalReference R-77 is the
            // resident of panel 1.
            var door = new { mediaType = "zone/door", value = "true", instanceName = "Front door", ts = "1714551600000", metaData = "[{\"name\":\"externalReference\",\"value\":\"R-77\"}]" };
            TestDatabase.Execute("INSERT INTO ExternalSystemEventPreferences VALUES (1, 'DoorsSensor', true, true)"); // door events once a state

            // an event of a type it does not know is skipped, not the door after it
            handler.HandleNewEvent(JsonConvert.SerializeObject(new { icEvent = new[] { door with { mediaType = "sensor/temperature", value = "21.5" }, door } }), ExternalSystemPayloadTypesEnum.Kafka);
            // A second batch with the same open door one minute later; the alert list below holds
            // one OnDoorOpen only, so this repeat adds no alert.
            handler.HandleNewEvent(JsonConvert.SerializeObject(new { icEvent = new[] { door with { ts = "1714551660000" } } }), ExternalSystemPayloadTypesEnum.Kafka);
            // OpAct 0001 for A100 becomes the PANIC alert; the same payload for B200 yields no
            // alert, as only two are queued.
            handler.HandleNewEvent("{\"OpAct\":\"0001\",\"Xmit\":\"A100\",\"UtcDate\":\"2024-05-01T08:25:00\"}", ExternalSystemPayloadTypesEnum.Pers);
            handler.HandleNewEvent("{\"OpAct\":\"0001\",\"Xmit\":\"B200\",\"UtcDate\":\"2024-05-01T08:26:00\"}", ExternalSystemPayloadTypesEnum.Pers);

            var alerts = BrokerQueue.Take<IServerMessagePayload>("ADLAlertHandler", 0).Cast<IAlertRtProcServerMessagePayload>().ToList();
            // Alerts arrive in the order handled: the door from the first batch, then A100's
            // panic.
            Assert.Equal(new[] { EHCP_EVENT.OnDoorOpen, EHCP_EVENT.PANIC }, alerts.Select(o => o.HealthCareEventsMessage.SpecificEvent.ehcpEvent));
            Assert.Equal(new DateTime(2024, 5, 1, 10, 20, 0), alerts[0].dTime); // the first batch's door
            // Two external events are stored for panel 1.
            Assert.Equal(2, SqlDataAccess.Scalar<int>("SELECT count(*) FROM ExternalSystemEvents WHERE PanelId = 1"));
            // The panic is also kept as panel 1's Panic state.
            Assert.Equal("Panic", SqlDataAccess.Scalar<string>("SELECT StateValue FROM ExternalSystemAccountStates WHERE PanelId = 1 AND StateType = 'Panic'"));
        }

        /// <summary>
        /// Builds the bytes of an upload: a PUT line, then header attributes in the code,
        /// eight-hex-digit length and value form, where FIL holds fileId in hex and INF holds the
        /// record body with its length in hex, followed by the end text.
        /// </summary>
        private static PanelInformationRecordsRawDataByte PanelFile(int fileId, string end = "CRC9F3A")
        {
            // Each sensor record writes its id as two hex digits, so 12 and 13 become 0C and 0D,
            // and its serial as given.
            static string Sensor(int id, string serial) => $"{{01:1E=00,08=00,06={id:X2},07={serial},14=00}}";
            var body = Sensor(12, "abc123") + Sensor(13, "def456") + "{03:01=0F,05=01}{04:01=01,08=+15550100,22}{05:01=00,02=01;0A,03=3}{06:01=01,02=1A,03=internet}";
            var text = $"PUT panel_info.dat\r\nEHCIACT00000004A100DEV000000040403FIL00000008{fileId:X8}VER0000000801020304INF{body.Length:X8}{body}{end}";
            return new PanelInformationRecordsRawDataByte { Data = Encoding.ASCII.GetBytes(text) };
        }

        [Fact]
        public void A_panel_information_file_saves_the_panels_devices_and_records_and_brings_the_panel_back_online()
        {
            TestDatabase.Execute("UPDATE Panels SET OfflineStateUtcTime = '2024-05-01 06:00' WHERE AccountNumber = 'A100'");
            var handler = IocManager.Instance.Resolve<IPanelInformationRecordsHandler>();

            handler.HandleMessage(PanelFile(0x2A));
            // 0x2A is 42 and 0x29 is 41, so the older file is handled second, and the highest
            // stored FileId stays 42.
            handler.HandleMessage(PanelFile(0x29));

            // The serials of the two sensor records land on panel 1's devices, ordered by
            // DeviceId.
            Assert.Equal("abc123,def456", SqlDataAccess.Scalar<string>("SELECT string_agg(Serial, ',' ORDER BY DeviceId) FROM Devices WHERE PanelId = 1"));
            Assert.Equal(42, SqlDataAccess.Scalar<long>("SELECT max(FileId) FROM PanelInformationRecords WHERE PanelId = 1"));
            // Reads one value from each of the DialingDestinations, DialingPlans and
            // MobileOperators arrays stored as JSON, matching what the body's 04, 05 and 06
            // records hold.
            Assert.Equal("+15550100,22 3 internet", SqlDataAccess.Scalar<string>("SELECT concat_ws(' ', Records #>> '{DialingDestinations,0,Address}', " +
                "Records #>> '{DialingPlans,0,NumberOfAttempts}', Records #>> '{MobileOperators,0,Apn}') FROM PanelInformationRecords"));
            // The panel was offline before the files; it is now online, and only one restore alert
            // went out for the two files.
            Assert.True(SqlDataAccess.Scalar<bool>("SELECT OfflineStateUtcTime IS NULL FROM Panels WHERE PanelId = 1"));
            var restored = (IAlertServerMessagePayload)Assert.Single(BrokerQueue.Take<IServerMessagePayload>("ADLAlertHandler", 0));
            Assert.Equal(((int)E_AlertType.E_ALERT_TYPE_COMMUNICATION_FAULT_RST, 1), (restored.eAlrtSubType, restored.iCpId));
            // Without the end text the file is rejected with a BaseServerException.
            Assert.Throws<BaseServerException>(() => handler.HandleMessage(PanelFile(0x2B, end: "")));
        }

        [Fact]
        public void An_alert_server_message_carries_the_panels_time_in_its_time_zone()
        {
            // Panel 1 uses time zone 5, Europe/Paris.
            var message = IocManager.Instance.Resolve<IServerMessageFactory>().BuildAlertServerMessage(1, eAlertGroupType.Device, E_AlertType.E_ALERT_TYPE_COMMUNICATION_FAULT, "Hall");

            var alert = (IAlertServerMessagePayload)message.Payload;
            // sAlertTxt is the name of the alert type's enum value.
            Assert.Equal((1, "E_ALERT_TYPE_COMMUNICATION_FAULT", "Hall"), (alert.iCpId, alert.sAlertTxt, alert.sDeviceLabel));
            // Comparing against GetUtcOffset at the alert's own instant keeps the check right in
            // both summer and winter time.
            var paris = TimeZoneInfo.FindSystemTimeZoneById("Europe/Paris").GetUtcOffset(alert.PanelUtcTime);
            Assert.Equal(paris, alert.PanelTime - alert.PanelUtcTime);
        }

        [Fact]
        public void The_presence_extension_reads_the_accounts_rules_and_keeps_its_awake_and_well_state_between_events()
        {
            // The $type names bring the stored rules back as their concrete classes; the one
            // presence rule points by SystemId to the one 07:00 to 10:00 period and lists groups 1
            // and 2.
            const string rules = "{\"Rules\":[{\"$type\":\"BL.Settings.Adl.Rules.AdlRulePresence, Adl\",\"SystemId\":\"6f1c0000-0000-0000-0000-000000000001\"," +
                "\"PeriodId\":{\"$type\":\"BL.Settings.Adl.Rules.AdlRuleSystemId, Adl\",\"SystemId\":\"6f1c0000-0000-0000-0000-0000000000aa\"},\"GroupDeviceList\":[1,2]}]," +
                "\"Periods\":[{\"$type\":\"BL.Settings.Adl.Rules.AdlRulePeriod, Adl\",\"SystemId\":\"6f1c0000-0000-0000-0000-0000000000aa\",\"StartTime\":\"2024-05-01T07:00:00\",\"EndTime\":\"2024-05-01T10:00:00\"}]}";
            TestDatabase.Execute($"INSERT INTO AdlRules VALUES ('A100', '{rules}', now())");
            var adlRules = IocManager.Instance.Resolve<IAdlRulesDataAccess>().GetRules("A100", 0);
            var accounts = IocManager.Instance.Resolve<IAccountsDataAccess>();
            var rule = Assert.Single(adlRules.GetRulesOfType<IAdlRulePresence>());
            var period = adlRules.Periods.Single(o => o.SystemId == rule.PeriodId.SystemId);
            // B200 has no AdlRules row and gets an empty Rules list, not null.
            Assert.Empty(IocManager.Instance.Resolve<IAdlRulesDataAccess>().GetRules("B200", 0).Rules);
            // Before any save the account has no AwakeWell state.
            Assert.Null(accounts.GetAccountState("A100", "Parser", "AwakeWell"));

            var seen = new AwakeWellState();
            // Only group 1 has been seen so far, so the rule is not yet met.
            Assert.False(seen.IsAwakeAndWellConditionMet(rule, period, 1, new DateTime(2024, 5, 1, 8, 0, 0), new DateTime(2024, 5, 1, 6, 0, 0)));
            accounts.SaveAccountState("A100", "Parser", "AwakeWell", "PresenceData", "{}", new DateTime(2024, 5, 1, 5, 0, 0));
            // Saved twice with rising times; the read below gets this later save, because the
            // empty {} state would not hold the group 1 sighting that group 2 needs to complete
            // the rule.
            accounts.SaveAccountState("A100", "Parser", "AwakeWell", "PresenceData", seen.GetState(), new DateTime(2024, 5, 1, 6, 0, 0));

            // GetState's text deserializes back into an AwakeWellState that still holds the group
            // 1 sighting.
            var kept = JsonConvert.DeserializeObject<AwakeWellState>(accounts.GetAccountState("A100", "Parser", "AwakeWell").AdditionalData);
            Assert.True(kept.IsAwakeAndWellConditionMet(rule, period, 2, new DateTime(2024, 5, 1, 9, 0, 0), new DateTime(2024, 5, 1, 7, 0, 0)));
        }

        [Fact]
        public void A_batch_file_is_found_by_the_number_the_panel_answers_with_and_the_panels_result_is_kept_for_the_command_manager()
        {
            var batchId = Guid.NewGuid();
            // Two batch files with database ids 7 and 8; the stored command type text Rsu is read
            // as RSU.
            TestDatabase.Execute($"INSERT INTO PanelBatchFiles VALUES (7, '{batchId}', 'Rsu'), (8, '{Guid.NewGuid()}', 'ConfigurationFile')");
            var manager = IocManager.Instance.Resolve<IBatchFileManager>();
            var batch = manager.GetBatchFileDataByBatchDbIdentifier(7);
            Assert.Equal((batchId, PanelBatchFileCommandTypeEnum.RSU), (batch.BatchId, batch.PanelBatchFileCommandType));
            Assert.Equal(PanelBatchFileCommandTypeEnum.ConfigurationFile, manager.GetBatchFileDataByBatchDbIdentifier(8).PanelBatchFileCommandType);
            // An id with no row gives null.
            Assert.Null(manager.GetBatchFileDataByBatchDbIdentifier(9));

            var state = new BatchFileStateData { BatchType = batch.PanelBatchFileCommandType };
            // One battery answer with its panel UTC time, the time that ends up first in the saved
            // Answers.
            state.AddItem(new BatchFileStateDataItem { EhcpEvent = EHCP_EVENT.EPA_BATTERY, AlertRawId = Guid.NewGuid(), PanelUtcTime = new DateTime(2024, 5, 1, 8, 12, 0) });
            var rsu = IocManager.Instance.Resolve<IPanelCommandManagerStateHandleResultItemRsu>();
            (rsu.PanelId, rsu.AccountNumber) = (1, "A100");
            // The result item is filled from the state's match result for this batch, panel and
            // account.
            rsu.ResultFromStateConditionMatchResult(state.IsBatchStateChangeConditionMet(batch, 1, "A100"));
            var results = IocManager.Instance.Resolve<IPanelCommandManagerStateHandleResult>();
            results.Add(rsu);
            // Stores the results, which the query reads back as a Complete row for panel 1
            // carrying the item's panel UTC time.
            manager.SetCommandManagerJobResults(batch, results);

            Assert.Equal("A100 Complete 2024-05-01T08:12:00", SqlDataAccess.Scalar<string>(
                $"SELECT concat_ws(' ', AccountNumber, Status, Answers::jsonb->0->>'PanelUtcTime') FROM PanelBatchFileResults WHERE BatchId = '{batchId}' AND PanelId = 1"));
        }
    }
}
