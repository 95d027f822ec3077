/*
 * Drives the alert handler consumer registered as "ADLAlertHandler" with payloads built here, then
 * checks what it leaves in the database and publishes to broker queues. Each fact gets a fresh
 * instance, so the constructor builds the container, seeds two panels and resolves the consumer.
 * RtProc wraps a panel event in an rt-proc payload and hands it over, and Alerts and Sessions read
 * the alert table back as one string per row in id order. The IocManager.Instance collection keeps
 * these facts from running alongside others that share the container.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Adl.Tests.Infrastructure;
using BL.Parsing.ServerEvents;
using BL.Settings.Adl.Alerts.CloseEvents;
using BL.Smpp;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.DataAccess;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;
using Xunit;

namespace Adl.Tests.Alerts
{
    /// <summary>
    /// BL.Notifications' alert jobs through the alert handler's consumer ("ADLAlertHandler") as the start registers it,
    /// on panel 1 (account 1001) with a resident taking SOS, technical, out-of-home and activity alerts and an on-duty user,
    /// and panel 2 without a resident; what they publish is read from the broker's queues.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class AlertJobsTests
    {
        /// <summary>An alert-handler filter extension (the product has none): keeps keep-alives out.</summary>
        private class NoKeepAlives : IAlertHandlerFilterExtension
        {
            /// <summary>
            /// A null SpecificEvent compares unequal to the keep-alive value, so such a message
            /// passes; only keep-alive events are held back.
            /// </summary>
            public bool ShouldPass(IAlertMsg alertMsg) => alertMsg.SpecificEvent?.ehcpEvent != EHCP_EVENT.EHCP_KEEP_ALIVE;
        }

        /// <summary>
        /// Panel time at minute zero; RtProc adds its minutes to this, so minutes: 120 means 12:00.
        /// </summary>
        private static readonly DateTime Time = new DateTime(2024, 5, 1, 10, 0, 0);
        private readonly IServiceBrokerMessageConsumer _consumer;

        public AlertJobsTests()
        {
            Container.Build();
            // Panel 1 gets the resident (user 1), whose preferences take all four alert kinds, and
            // the on-duty user 2 without preferences; panel 2 gets no users. Devices 3 and 5 of
            // panel 1 carry the labels the alert texts show, and CpUsrTbl starts panel 1 at
            // iSnstvt 2 with activity set 1, both of which the low-activity fact relies on.
            TestDatabase.Execute(
                "INSERT INTO Panels (AccountNumber) VALUES ('1001'), ('1002')",
                "INSERT INTO Users (UserName, Role) VALUES ('rose', 'Resident'), ('duty', 'SysODuty')",
                "INSERT INTO PanelUsers (PanelId, UserId, AlertPreferences) VALUES (1, 1, '{\"sos\":true,\"technical\":true,\"notAtHome\":true,\"abnormalActivity\":true}'), (1, 2, NULL)",
                "INSERT INTO Devices (PanelId, DeviceId, DeviceFamily, DeviceIdentifier, Label) VALUES (1, 3, 1, 'pendant-3', 'Pendant'), (1, 5, 1, 'door-5', 'Front door')",
                "INSERT INTO CpUsrTbl (iCpId, ActvtLogicTbl_iSetId, iSnstvt) VALUES (1, 1, 2)");
            BrokerQueue.Take<IServerMessagePayload>("EventUploader", 0);
            BrokerQueue.Take<IServerMessagePayload>("NotificationHandler", 0);
            _consumer = IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>("ADLAlertHandler");
        }

        /// <summary>
        /// An empty payload of the interface T from the factory; callers fill its properties by
        /// tuple assignment.
        /// </summary>
        private static T Payload<T>() => IocManager.Instance.Resolve<IServerMessagePayloadFactory>().Build<T>();

        private static EHCP_EVENT_MESSAGE Event(EHCP_EVENT ehcpEvent, int deviceNumber = 0) => new EHCP_EVENT_MESSAGE { ehcpEvent = ehcpEvent, deviceNumber = deviceNumber };

        /// <summary>A panel's event as the parser passes it on (RT-proc), at <paramref name="minutes"/> after 10:00 panel time (UTC+2).</summary>
        private void RtProc(IEHCP_EVENT_MESSAGE specificEvent, int panelId = 1, int minutes = 0, Guid rawId = default, params (AlertAttributeTypeEnum Key, string Value)[] attributes)
        {
            // ServerTime equals the panel time, so both clocks read the same local time in every
            // fact.
            var time = Time.AddMinutes(minutes);
            // A default rawId gets a new Guid, so separate calls are separate panel events unless
            // the caller passes the same raw id twice.
            var alert = new AlertMsg
            {
                PanelId = panelId, panelAccount = "100" + panelId, DeviceType = DEVICE_TYPE.Sensor_RF_Default, SpecificEvent = specificEvent,
                AlertRawId = rawId == default ? Guid.NewGuid() : rawId, AlertAttributes = new AlertAttributeCollection(),
                PanelTime = time, PanelUtcTime = time.AddHours(-2), ServerTime = time, ServerUtcTime = time.AddHours(-2)
            };
            foreach (var (key, value) in attributes)
                alert.AlertAttributes.Add(new NotificationParameter { Key = key, Value = value });
            // originalMsg becomes "1001 EV" for panel 1, the text the intake fact counts in
            // AlertRtProc.
            var payload = Payload<IAlertRtProcServerMessagePayload>();
            (payload.iCpId, payload.iDevId, payload.dTime, payload.iType, payload.originalMsg, payload.HealthCareEventsMessage) =
                (panelId, specificEvent.deviceNumber, time, "EV", "100" + panelId + " EV", alert);
            _consumer.HandleMessage(payload);
        }

        /// <summary>
        /// concat_ws skips NULL columns, so a row without a handling session or sub-status yields a
        /// shorter string; the expected strings below all carry four values.
        /// </summary>
        private static string[] Sessions() => SqlDataAccess.Query(
            "SELECT concat_ws(' ', iAlertSubType, iAlertTypeId, iAlrtHndlrId, iSubStsId) FROM ActvtAlrtStsTbl ORDER BY iAlertStatusId", r => r.Value<string>(0)).ToArray();

        /// <summary>
        /// One row per alert as "panel subtype state message", in id order.
        /// </summary>
        private static string[] Alerts() => SqlDataAccess.Query(
            "SELECT concat_ws(' ', iCpId, iAlertSubType, iAlertStstus, sAlrt) FROM ActvtAlrtStsTbl ORDER BY iAlertStatusId", r => r.Value<string>(0)).ToArray();

        [Fact]
        public void Intake_saves_each_payload_copies_panel_alerts_to_the_event_uploader_and_takes_a_repeat_as_a_location_update()
        {
            // Registered by name for this fact only, before any event; the keep-alive sent below
            // is then expected in AlertHandlerDiscardedAlerts and not as an alert.
            IocManager.Instance.RegisterType<IAlertHandlerFilterExtension, NoKeepAlives>(nameof(NoKeepAlives));
            var rawId = Guid.NewGuid();
            // Both call-button events share one raw id: the second, a minute later with latitude
            // and longitude, leaves a single Emergency alert whose attributes now hold the
            // coordinates.
            RtProc(Event(EHCP_EVENT.EHCP_IAS_E_CALL_BUTTON_PRESSED, 3), rawId: rawId);
            RtProc(Event(EHCP_EVENT.EHCP_IAS_E_CALL_BUTTON_PRESSED, 3), minutes: 1, rawId: rawId, attributes: new[] { (AlertAttributeTypeEnum.Latitude, "48.85"), (AlertAttributeTypeEnum.Longitude, "2.35") });
            // Three rt-proc payloads go in, yet the fact expects two AlertRtProc rows and two
            // EventUploader copies, both copies of the call-button event.
            RtProc(Event(EHCP_EVENT.EHCP_KEEP_ALIVE), minutes: 2);
            // A device alert for device 3 with bSetBypass true: it is expected to set panel 1's
            // bBypass flag, to be stored with sub type None, and to write its handling session
            // into the device's ErrorHandlerId.
            var alert = Payload<IAlertServerMessagePayload>();
            (alert.iCpId, alert.eAlrtGroupType, alert.sAlertTxt, alert.dAlrtDt, alert.sDeviceLabel, alert.iDvRoomId, alert.sSvrt, alert.bSetBypass, alert.deviceFamily) =
                (1, (int)eAlertGroupType.Device, "PUSH_CONFIG_FAILED", Time, "Pendant", 3, "LVL_HIGH", true, 1);
            _consumer.HandleMessage(alert);
            // A manual alert goes only to ManualAlerts: the alert table still holds two rows
            // afterwards, and the type is stored by name.
            var manual = Payload<IAlertManualMessagePayload>();
            (manual.iCpId, manual.eAlrtGroupType, manual.sAlertTxt, manual.param1) = (1, (int)ManualAlertType.Sick, "Feels dizzy", "rose");
            _consumer.HandleMessage(manual);

            // Message format: "#{c}" before the type, then label, severity and an extra value,
            // joined by '|'; both alerts are in state 0.
            Assert.Equal(new[] { "1 Emergency 0 #{c}Emergency|Pendant|LVL_HIGH|", "1 None 0 #{c}PUSH_CONFIG_FAILED|Pendant|LVL_HIGH|" }, Alerts());
            Assert.Contains("\"Value\":\"48.85\"", SqlDataAccess.Scalar<string>("SELECT AlertAttributes FROM ActvtAlrtStsTbl WHERE iAlertStatusId = 1"));
            Assert.True(SqlDataAccess.Scalar<bool>("SELECT bBypass FROM CpUsrTbl WHERE iCpId = 1"));
            // the device alert's own handling session: the emergency's is of another group
            Assert.Equal(2, SqlDataAccess.Scalar<int>("SELECT ErrorHandlerId FROM Devices WHERE DeviceId = 3"));
            Assert.Equal("Sick Feels dizzy rose", SqlDataAccess.Scalar<string>("SELECT concat_ws(' ', AlertType, AlertText, Param1) FROM ManualAlerts"));
            Assert.Equal("1 EHCP_KEEP_ALIVE", SqlDataAccess.Scalar<string>("SELECT concat_ws(' ', PanelId, EhcpEvent) FROM AlertHandlerDiscardedAlerts"));
            Assert.Equal(2, SqlDataAccess.Scalar<int>("SELECT count(*) FROM AlertRtProc WHERE iCpId = 1 AND OriginalMsg = '1001 EV'"));
            // EventUploader gets one copy per call-button payload, the repeat included, each with
            // the panel id and account number.
            var copies = BrokerQueue.Take<IEupHealthCareServerMessagePayload>("EventUploader");
            Assert.Equal(new[] { (1, 1001, "EHCP_IAS_E_CALL_BUTTON_PRESSED"), (1, 1001, "EHCP_IAS_E_CALL_BUTTON_PRESSED") }, copies.Select(o => (o.PanelId, o.AccountId, o.EventCode)));
        }

        [Fact]
        public void Events_become_alerts_by_the_residents_settings_with_device_labels_states_and_out_of_home_periods()
        {
            // A fresh JSONL file per run; panel commands are expected in the file named by
            // PanelCommandOutbox, which is reset in finally.
            var outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jsonl");
            Environment.SetEnvironmentVariable("PanelCommandOutbox", outbox);
            const string pendant = "Emergency pendant worn by Rose, with the spare kept in the bedroom drawer"; // the text is 133 characters
            // 10:00 falls in the 06:00–22:00 row, whose 120 minutes come back as the command's
            // 7200 seconds (120 × 60); the timer requests of 5 and 7 minutes do not give that
            // value.
            TestDatabase.Execute("INSERT INTO OutOfHomeDurations VALUES ('06:00', '22:00', 120)", $"UPDATE Devices SET Label = '{pendant}' WHERE DeviceId = 3");
            try
            {
                // Battery-low and door-open on device 5 both show the door's label; the battery
                // alert opens session 1 in group 15, the door alert session 2 in group 5.
                RtProc(Event(EHCP_EVENT.EHCP_ANN_SENSOR_BATTERY_LOW, 5));
                RtProc(Event(EHCP_EVENT.EHCP_DOORSENSOR_OPEN, 5));
                // Bluetooth back on joins the battery's session 1 as sub-status 2 and carries the
                // control panel's resource label.
                RtProc(new EHCP_MOBILE_BLE_STATUS_RESULT { ehcpEvent = EHCP_EVENT.EHCP_MOBILE_BLE_STATUS, BleServicesStatus = BluetoothStatusTypes.BleOn });
                // The medical emergency opens session 3 in group 6 with the pendant's full label.
                RtProc(Event(EHCP_EVENT.EHCP_MEDICAL_EMERGENCY_BUTTON_PRESSED, 3));
                // Panel 2 has no resident, and no row for panel 2 is expected from its call-button
                // event.
                RtProc(Event(EHCP_EVENT.EHCP_IAS_E_CALL_BUTTON_PRESSED, 3), panelId: 2);
                // Both requests give the same leaving time: 10:00 − 5 min and 10:02 − 7 min are
                // both 09:55, the start of the expected absence.
                RtProc(new EHCP_EVENT_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST { timeSinceMonitoredUserleftHomeMinutes = 5 });
                RtProc(new EHCP_EVENT_OUT_OF_HOME_TIMER_CONFIGURATION_REQUEST { timeSinceMonitoredUserleftHomeMinutes = 7 }, minutes: 2);
                // At 12:00 the out-of-home alert ends that absence, becomes MinutesOutOfDoor with
                // its 125 minutes as the extra value, and joins activity session 2 as sub-status
                // 2.
                RtProc(new EHCP_EVENT_OUT_OF_HOME_ALERT { timeSinceMonitoredUserleftHomeMinutes = 125 }, minutes: 120);

                // the Bluetooth back on is a report: state 4, no severity
                // the medical emergency's text names its event
                // the door's own label, not that of a device numbered as its family
                Assert.Equal(new[] { "1 Battery 0 #{c}Battery|Front door|LVL_HIGH|", "1 DoorOpen 0 #{c}DoorOpen|Front door|LVL_HIGH|", "1 EHCP_MBL__BLUETOOTH_IS_ON 4 #{c}EHCP_MBL__BLUETOOTH_IS_ON|#{c}CONTROL_PANEL||",
                    $"1 MedEmerg 0 #{{c}}MedEmerg|{pendant}|LVL_HIGH|EHCP_MEDICAL_EMERGENCY_BUTTON_PRESSED",
                    "1 MinutesOutOfDoor 0 #{c}MinutesOutOfDoor|Control Panel|LVL_HIGH|125" }, Alerts());
                // an alert joins the open handling session of its group (15 technical, 5 activity, 6 acute) as its next sub-status
                Assert.Equal(new[] { "Battery 15 1 1", "DoorOpen 5 2 1", "EHCP_MBL__BLUETOOTH_IS_ON 15 1 2", "MedEmerg 6 3 1", "MinutesOutOfDoor 5 2 2" }, Sessions());
                // Panel times: the absence runs from 09:55 to the out-of-home alert at 12:00.
                Assert.Equal("2024-05-01 09:55:00 2024-05-01 12:00:00", SqlDataAccess.Scalar<string>(
                    "SELECT concat_ws(' ', PrsnceTimeDate, EndTimeDate) FROM ActvtUsrPrsnceTbl WHERE CpId = 1 AND bIsAtHome = 0"));
                // Two timer requests, yet a single command line.
                Assert.Contains("\"commandCode\":\"SendOutOfHomeConfiguration\",\"parameters\":{\"outOfHomeSeconds\":7200}", Assert.Single(File.ReadAllLines(outbox)));
                // The notification handler's payload also keeps the full pendant label.
                Assert.Contains(BrokerQueue.Take<INotificationMessagePayload>("NotificationHandler"), o => o.AlrtSubType == E_AlertType.MedEmerg && o.DeviceLabel == pendant);
            }
            finally
            {
                // Cleared even when an assertion fails, so the next fact does not write to this
                // file.
                Environment.SetEnvironmentVariable("PanelCommandOutbox", null);
            }
        }

        [Fact]
        public void A_low_activity_event_is_graded_by_the_report_rules_and_alerts_only_above_the_residents_sensitivity()
        {
            // Two activity sub-sets of set 1 (kitchen device 5, toilet device 4) each feed one
            // morning Count rule of report ruleset 1, graded 8 and 6, with average 2 in the
            // thresholds.
            TestDatabase.Execute(
                "INSERT INTO ActvtLogicTbl (iSetId, iSubSetId, iDevId, iAnalysisTypeId, iMinDuration, iReportRulesetId) VALUES (1, 10, 5, 1, 10, 1), (1, 11, 4, 1, 10, 1)",
                "INSERT INTO ActvtDevTbl VALUES (5, 'KITCHEN_SENSOR'), (4, 'TOILET_ROOM_SENSOR')",
                "INSERT INTO RuleTbl VALUES (1, 'Count')",
                "INSERT INTO RulePeriodTbl VALUES (1, '08:00', '12:00', 'MORNING')",
                "INSERT INTO ReportRulesTbl (iReportSetId, iRuleId, iRulePeriodId, iActvtSubSetId, iRuleTxt, iRuleGroupId, iSequenceId, iGrade, sRuleTxtLow, sRuleTxtHigh, " +
                "sRuleTxtNoActvt, sRuleTxtVryLow, sRuleTxtVryHigh, sRuleTxtNormal, iRuleThType, Units) VALUES " +
                "(101, 1, 1, 10, 'KITCHEN_VISITS', 1, 1, 8, 'LOW', 'HIGH', 'NO_ACTIVITY', 'VERY_LOW', 'VERY_HIGH', 'NORMAL', 2, 'Int'), " +
                "(102, 1, 1, 11, 'TOILET_VISITS', 1, 2, 6, 'LOW', 'HIGH', 'NO_ACTIVITY', 'VERY_LOW', 'VERY_HIGH', 'NORMAL', 2, 'Int')",
                "INSERT INTO ActvtLogicThresholdTbl (iCpId, iReportSetId, dProbability, dAverage, ThresholdLow, ThresholdMid, ThresholdHigh) VALUES (1, 101, 0.9, 2, 0, 1, 3), (1, 102, 0.8, 2, 0, 1, 3)",
                // six kitchen visits in the morning (more than the average 2 + 3), one to the toilet (normal)
                "INSERT INTO ClusterTbl (iCpId, iDevId, StartTime, EndTime, Duration) SELECT 1, 5, t, t + interval '20 minutes', 20 " +
                "FROM generate_series(timestamp '2024-05-01 08:10', '2024-05-01 10:40', interval '30 minutes') t",
                "INSERT INTO ClusterTbl (iCpId, iDevId, StartTime, EndTime, Duration) VALUES (1, 4, '2024-05-01 09:00', '2024-05-01 09:15', 15)");
            // The current culture is saved and restored in finally, so later facts run in their
            // own culture.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-US"); // the report's texts are translated in the program's culture
            try
            {
                // At 20:00 panel time (10:00 + 600 minutes), after the morning period; iSnstvt is
                // still 2, and 7.4 is above it, so one alert is expected.
                RtProc(new EHCP_EVENT_LOW_ACTIVITY_ALERT(), minutes: 600);
                // Only the second event sees the raised value.
                TestDatabase.Execute("UPDATE CpUsrTbl SET iSnstvt = 8");
                RtProc(new EHCP_EVENT_LOW_ACTIVITY_ALERT(), minutes: 610);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // one rule fired (grade 8, value "ko"): 0.2 * 2 + 0.3 * 10 + 0.5 * 8 = 7.4, low; then under the sensitivity 8
            Assert.Equal(new[] { "1 NormalGrpAlert 0 #{c}NormalGrpAlert|Control Panel|LVL_LOW|" }, Alerts());
            // sAlrtInfo holds one '#'-separated block per rule, then a Summary with the total
            // grade.
            var info = SqlDataAccess.Scalar<string>("SELECT sAlrtInfo FROM ActvtAlrtStsTbl");
            // The kitchen's six clusters (08:10 to 10:40, every 30 minutes) are counted as 6 and
            // graded VERY_HIGH.
            Assert.Contains("sReportRuleLbl=#{c}KITCHEN_VISITS#sReportPriodLbl=#{c}MORNING#sReportPriodHrs=08:00:00-12:00:00#sReportRuleVal=6#sReportRuleInf=#{c}#{c}VERY_HIGH|6", info);
            // The single toilet visit counts 1, graded NORMAL.
            Assert.Contains("sReportRuleVal=1#sReportRuleInf=#{c}#{c}NORMAL|1", info);
            Assert.EndsWith("Name=Summary;Value={dTtlGrade=7.4#}", info);
        }

        [Fact]
        public void A_saved_alert_is_sent_to_the_notification_handler_by_each_channel_when_the_panel_has_an_on_duty_user()
        {
            // Calls the alert API directly, without the consumer, with bSendSms set.
            var api = IocManager.Instance.Resolve<IAlertAPI>();
            var alert = new AlertMsg { PanelId = 1, panelAccount = "1001", SpecificEvent = Event(EHCP_EVENT.EHCP_FALL_DOWN_ALARM_EVENT_REPORTED, 3), AlertRawId = Guid.NewGuid() };

            // Panel 1's user 2 is on duty (SysODuty) for this first alert.
            api.CreatNewAlert(1, eAlertGroupType.ACUTE_ALARM_GROUP, E_AlertType.FallAlarm, "FallAlarm", 0, Time, "Pendant", 3, "LVL_HIGH", "Pendant", bSendSms: true, alertMsg: alert);
            // Without an on-duty user the second alert is still saved (two rows) but sends
            // nothing: every payload taken carries AlertIdDb 1.
            TestDatabase.Execute("UPDATE Users SET Role = 'CAREGIVER' WHERE UserName = 'duty'");
            api.CreatNewAlert(1, eAlertGroupType.ACUTE_ALARM_GROUP, E_AlertType.FallAlarm, "FallAlarm", 0, Time, "Pendant", 3, "LVL_HIGH", "Pendant", bSendSms: true, alertMsg: alert);

            Assert.Equal(2, Alerts().Length);
            var sent = BrokerQueue.Take<INotificationMessagePayload>("NotificationHandler");
            // One SMS and one push for the first alert, ordered by enum value.
            Assert.Equal(new[] { NotificationTypes.SMS, NotificationTypes.Push }, sent.Select(o => o.NotificationType).OrderBy(o => o));
            Assert.All(sent, o => Assert.Equal((1, eAlertGroupType.ACUTE_ALARM_GROUP, E_AlertType.FallAlarm, Time, "LVL_HIGH", "Pendant", 1, EHCP_EVENT.EHCP_FALL_DOWN_ALARM_EVENT_REPORTED),
                (o.CpId, o.AlrtGroupType, o.AlrtSubType, o.AlertDateTime, o.Severity, o.DeviceLabel, o.AlertIdDb, o.AlertMsg.SpecificEvent.ehcpEvent)));
        }
    }
}
