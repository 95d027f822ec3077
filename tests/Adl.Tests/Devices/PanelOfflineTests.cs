/*
 * Drives the registered PanelOfflineAdl consumer end to end against a test database. Each test
 * builds the container, seeds panel rows, builds a panel-groups message for panel ids 1 to 10 and
 * hands it to the consumer, then reads what landed on the broker queues. The first test follows
 * the panel offline sweep through its alert and activity messages, passes the activity to the
 * parser consumer, and checks the stored activity row and each panel's offline flag. The second
 * test checks that the paired-device sweep raises a single communication-lost event for the one
 * lapsed device, even when the sweep runs twice.
 */
using System.Linq;
using Adl.Tests.Infrastructure;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.DataAccess;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using Xunit;

namespace Adl.Tests.Devices
{
    /// <summary>
    /// BL.Devices: the panel offline sweep (consumer "PanelOfflineAdl") as the start registers it.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class PanelOfflineTests
    {
        /// <summary>
        /// The keep-alive event code as stored in PanelDeviceNotificationState. KeepAlive - 1 below
        /// seeds a different event for the same device next to its keep-alive row.
        /// </summary>
        private const int KeepAlive = (int)EHCP_EVENT.EPA_KEEP_ALIVE;

        [Fact]
        public void Panels_of_the_range_silent_too_long_get_a_communication_fault_alert_and_an_activity_and_are_marked_offline()
        {
            Container.Build();
            // Panel 1 went silent an hour ago and panel 2 just now, and both lie inside the range.
            // Panel 30 went silent a day ago but lies outside 1 to 10, so only panel 1 is expected
            // to be alerted and marked offline. All three panels use Asia/Tokyo, which is UTC+9.
            TestDatabase.Execute(
                "INSERT INTO TimeZones VALUES (5, 'Asia/Tokyo', 'Japan')",
                "INSERT INTO Panels (PanelId, AccountNumber, PanelSerial, TimeZoneId, LastCommunicationUtc) VALUES " +
                "(1, '1001', 'SER-1', 5, now() AT TIME ZONE 'utc' - interval '1 hour'), (2, '1002', 'SER-2', 5, now() AT TIME ZONE 'utc'), " +
                "(30, '1030', 'SER-30', 5, now() AT TIME ZONE 'utc' - interval '1 day')");
            // Both queues are taken before the sweep, so the takes after it see only the messages
            // the sweep produced.
            BrokerQueue.Take<IServerMessagePayload>("ADLAlertHandler", 0);
            BrokerQueue.Take<IServerMessagePayload>("ParserMessageConsumer", 0);
            var consumer = IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>("PanelOfflineAdl");
            var message = IocManager.Instance.Resolve<IServerMessagePayloadFactory>().Build<IPanelGroupsServerMessagePayload>();
            message.GroupType = PanelGroupsPayloadTypesEnum.PanelOfline;
            message.StartPanelId = 1;
            message.EndPanelId = 10;

            Assert.Equal(MessageConsumerResponseTypes.Ok, consumer.HandleMessage(message).ResponseType);

            var alert = Assert.Single(BrokerQueue.Take<IAlertServerMessagePayload>("ADLAlertHandler"));
            Assert.Equal((1, "E_ALERT_TYPE_COMMUNICATION_FAULT", "ControlPanel"), (alert.iCpId, alert.sAlertTxt, alert.sDeviceLabel));
            // Panel time minus UTC time gives the Tokyo offset of 9 hours, compared to one decimal
            // place.
            Assert.Equal(9, (alert.PanelTime - alert.PanelUtcTime).TotalHours, 1);
            var activities = Assert.Single(BrokerQueue.Take<IActivitiesServerMessagePayload>("ParserMessageConsumer"));
            Assert.Equal(("SER-1", 99), (activities.PanelSerial, activities.Activities.Single().DeviceTypeId));
            // the parser's consumer keeps the activity where the analysis reads it, at the panel's time (Tokyo)
            Assert.Equal(MessageConsumerResponseTypes.Ok, IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>("ParserMessageConsumer").HandleMessage(activities).ResponseType);
            // The columns are joined with spaces into one string. CpId is panel 1 and ActvtSigId
            // is 1, and both the device column and the room column hold 99.
            Assert.Equal("1 99 99 1", SqlDataAccess.Scalar<string>("SELECT concat_ws(' ', CpId, ActvtDevId, iDevRoomId, ActvtSigId) FROM ActvtTbl"));
            // Rounding the gap to whole hours absorbs the seconds between the insert and this
            // query, which leaves the 9-hour Tokyo offset.
            Assert.Equal(9, SqlDataAccess.Scalar<double>("SELECT round(extract(epoch FROM DateTime - now() AT TIME ZONE 'utc') / 3600) FROM ActvtTbl"));
            // Ordered by PanelId, the flags belong to panels 1, 2 and 30. Only panel 1, the silent
            // panel inside the range, has OfflineStateUtcTime set.
            Assert.Equal(new[] { false, true, true }, SqlDataAccess.Query("SELECT OfflineStateUtcTime IS NULL AS IsOnline FROM Panels ORDER BY PanelId", r => r.Value<bool>("IsOnline")));
        }

        [Fact]
        public void Paired_devices_of_the_range_past_their_keep_alive_get_one_communication_lost_event()
        {
            Container.Build();
            // epa-1 on panel 1 last sent a keep-alive an hour ago and is the only device expected
            // to lapse. epa-2 sent one just now, and epa-9 is stale but sits on panel 30, outside
            // the range. The extra epa-1 row, with KeepAlive - 1 and a NULL time, is a different
            // event for the same device.
            TestDatabase.Execute(
                "INSERT INTO Panels (PanelId, AccountNumber) VALUES (1, '1001'), (30, '1030')",
                "INSERT INTO Devices (PanelId, DeviceIdentifier) VALUES (1, 'epa-1'), (1, 'epa-2'), (30, 'epa-9')",
                $"INSERT INTO PanelDeviceNotificationState (DeviceIdentifier, EhcpEvent, EventUtc) VALUES ('epa-1', {KeepAlive}, now() AT TIME ZONE 'utc' - interval '1 hour'), " +
                $"('epa-1', {KeepAlive - 1}, NULL), ('epa-2', {KeepAlive}, now() AT TIME ZONE 'utc'), ('epa-9', {KeepAlive}, now() AT TIME ZONE 'utc' - interval '1 hour')");
            BrokerQueue.Take<IServerMessagePayload>("ParserMessageConsumer", 0);
            var consumer = IocManager.Instance.Resolve<IServiceBrokerMessageConsumer>("PanelOfflineAdl");
            var message = IocManager.Instance.Resolve<IServerMessagePayloadFactory>().Build<IPanelGroupsServerMessagePayload>();
            (message.GroupType, message.StartPanelId, message.EndPanelId) = (PanelGroupsPayloadTypesEnum.PairedDeviceOffline, 1, 10);

            // Running the sweep twice over the same state checks that a device already reported
            // gets no second event, because Assert.Single below fails on a repeat.
            consumer.HandleMessage(message);
            consumer.HandleMessage(message);

            var lost = Assert.Single(BrokerQueue.Take<IServerEventServerMessagePayload>("ParserMessageConsumer")).ServerEvent;
            // The event carries panel 1, its account number 1001 and the identifier of the lapsed
            // device.
            Assert.Equal((ServerEventTypesEnum.PairedDeviceCommunicationLost, 1, "1001", "epa-1"), (lost.EventType, lost.PanelId, lost.Account, lost.DeviceId));
        }
    }
}
