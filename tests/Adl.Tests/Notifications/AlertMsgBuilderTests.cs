using System.Collections.Generic;
using Adl.Tests.Parsing;
using BL.Notifications.AlertMessageConsumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Parsing;
using Xunit;
using static Adl.Tests.Notifications.NotificationsTestDoubles;

namespace Adl.Tests.Notifications
{
    [Collection("IocManager.Instance")]
    public class AlertMsgBuilderTests
    {
        private class Event : IEHCP_EVENT_MESSAGE
        {
            public int deviceNumber { get; set; }
            public string DeviceIdentifier { get; set; }
            public EHCP_EVENT ehcpEvent { get; set; }
            public List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }
            public void FromMessage(EventMessageParserInputDto input) { }
        }

        private class EmailFailed : Event, IEHCP_EVENT_EMAIL_NOTIFICATION_FAILED { public string Destination { get; set; } }
        private class SmsFailed : Event, IEHCP_EVENT_SMS_NOTIFICATION_FAILED { public string Destination { get; set; } }
        private class AlarmPhoto : Event, IEHCP_EVENT_ALARM_PHOTO_IN_SERVER { public List<string> Links { get; set; } }
        private class UserPhoto : Event, IEHCP_EVENT_USER_REQUESTED_PHOTO_IN_SERVER { public List<string> Links { get; set; } }
        private class Manual : Event { public string Description { get; set; } }
        private class Sick : Manual, IEHCP_EVENT_SICK { }
        private class TechGeneral : Manual, IEHCP_EVENT_TECH_GENERAL { }
        private class TechDevice : Manual, IEHCP_EVENT_TECH_DEVICE { }

        private static readonly DateTime Time = new DateTime(2024, 5, 2, 8, 30, 0);

        public AlertMsgBuilderTests()
        {
            var ioc = IocManager.Instance;
            ioc.RegisterType<IAlertMsg, AlertMsg>();
            ioc.RegisterType<IEHCP_EVENT_MESSAGE, Event>();
            ioc.RegisterType<IEHCP_EVENT_EMAIL_NOTIFICATION_FAILED, EmailFailed>();
            ioc.RegisterType<IEHCP_EVENT_SMS_NOTIFICATION_FAILED, SmsFailed>();
            ioc.RegisterType<IEHCP_EVENT_ALARM_PHOTO_IN_SERVER, AlarmPhoto>();
            ioc.RegisterType<IEHCP_EVENT_USER_REQUESTED_PHOTO_IN_SERVER, UserPhoto>();
            ioc.RegisterType<IEHCP_EVENT_SICK, Sick>();
            ioc.RegisterType<IEHCP_EVENT_TECH_GENERAL, TechGeneral>();
            ioc.RegisterType<IEHCP_EVENT_TECH_DEVICE, TechDevice>();
            var device = Fake<IDeviceDetails>.Of(new() { ["get_DeviceLabel"] = _ => "  Hall camera " });
            Use(Fake<IPanelsDataManagerAdl>.Of(new()
            {
                ["GetPanelAccountByCpId"] = a => "ACC" + a[0],
                ["GetDeviceDetails"] = a => (int)a[1] == 3 ? device : null
            }));
        }

        private static IAlertServerMessagePayload ServerAlert(string text) => Fake<IAlertServerMessagePayload>.Of(new()
        {
            ["get_sAlertTxt"] = _ => text,
            ["get_iCpId"] = _ => 30,
            ["get_sSvrt"] = _ => "care@example.org",
            ["get_dAlrtDt"] = _ => Time,
            ["get_PanelTime"] = _ => Time,
            ["get_PanelUtcTime"] = _ => Time.AddHours(-2)
        });

        [Fact]
        public void ServerAlertBecomesAServerEventOfThePanelsAccount()
        {
            var alert = new AlertMsgBuilder().CreateEventMessage(ServerAlert("RETRIES_FAILED_EMAIL"));

            Assert.Equal(EVENT_TYPE.EVENT_SERVER, alert.EventType);
            Assert.Equal("ACC30", alert.panelAccount);
            Assert.Equal((Time, Time, Time.AddHours(-2)), (alert.CreateDate, alert.PanelTime, alert.PanelUtcTime));
            Assert.Equal(DualCommunicationStatusTypes.SINGLE_COMM, alert.DualCommunicationStatusType);
            var failed = Assert.IsAssignableFrom<IEHCP_EVENT_EMAIL_NOTIFICATION_FAILED>(alert.SpecificEvent);
            Assert.Equal(EHCP_EVENT.RETRIES_FAILED_EMAIL, failed.ehcpEvent);
            Assert.Equal("care@example.org", failed.Destination);
        }

        [Theory]
        [InlineData("E_ALERT_TYPE_COMMUNICATION_FAULT", EHCP_EVENT.CENTER_COMM_FAULT, typeof(Event))]
        [InlineData("E_ALERT_TYPE_COMMUNICATION_FAULT_RST", EHCP_EVENT.CENTER_COMM_FAULT_RST, typeof(Event))]
        [InlineData("PUSH_CONFIG_FAILED", EHCP_EVENT.PUSH_CONFIG_FAILED, typeof(Event))]
        [InlineData("E_NEW_ALERT_CONFIGURATION_SENT_TO_PANEL", EHCP_EVENT.NEW_ALERT_CONFIGURATION_SENT_TO_PANEL, typeof(Event))]
        [InlineData("RETRIES_FAILED_SMS", EHCP_EVENT.RETRIES_FAILED_SMS, typeof(SmsFailed))]
        public void ServerAlertTextNamesTheEvent(string text, EHCP_EVENT ehcpEvent, Type eventType)
        {
            var alert = new AlertMsgBuilder().CreateEventMessage(ServerAlert(text));

            Assert.IsType(eventType, alert.SpecificEvent);
            Assert.Equal(ehcpEvent, alert.SpecificEvent.ehcpEvent);
        }

        [Fact]
        public void UnknownServerAlertTextHasNoSpecificEvent()
        {
            Assert.Null(new AlertMsgBuilder().CreateEventMessage(ServerAlert("SOMETHING_ELSE")).SpecificEvent);
        }

        [Theory]
        [InlineData(ManualAlertType.Sick, EHCP_EVENT.SICK_REPORTED, typeof(Sick))]
        [InlineData(ManualAlertType.TechGeneral, EHCP_EVENT.TECH_GENERAL_REPORTED, typeof(TechGeneral))]
        [InlineData(ManualAlertType.TechDevice, EHCP_EVENT.TECH_DEVICE_REPORTED, typeof(TechDevice))]
        public void ManualAlertCarriesItsDescription(ManualAlertType type, EHCP_EVENT ehcpEvent, Type eventType)
        {
            var payload = Fake<IAlertManualMessagePayload>.Of(new()
            {
                ["get_eAlrtGroupType"] = _ => (int)type,
                ["get_iCpId"] = _ => 30,
                ["get_sAlertTxt"] = _ => "Feels dizzy",
                ["get_dAlrtDt"] = _ => Time
            });

            var alert = new AlertMsgBuilder().CreateEventMessage(payload);

            Assert.IsType(eventType, alert.SpecificEvent);
            Assert.Equal(ehcpEvent, alert.SpecificEvent.ehcpEvent);
            Assert.Equal("Feels dizzy", ((Manual)alert.SpecificEvent).Description);
            Assert.Equal("ACC30", alert.panelAccount);
        }

        [Theory]
        [InlineData("ALARM_PHOTO_IN_SERVER", typeof(AlarmPhoto))]
        [InlineData("USER_REQUESTED_PHOTO_IN_SERVER", typeof(UserPhoto))]
        public void PhotoAlertListsItsLinksAndTheCamerasLabel(string text, Type eventType)
        {
            var payload = Fake<IAlertVideoServerMessagePayload>.Of(new() { ["get_Account"] = _ => "ACC30" });

            var alert = new AlertMsgBuilder().CreateAlertMessage(payload, Time, text,
                "<Links><string>https://127.0.0.1/a.jpg</string><string>https://127.0.0.1/b.jpg</string></Links>", 3);

            Assert.Equal(EVENT_TYPE.ALERT_SERVER, alert.EventType);
            Assert.Equal("ACC30", alert.panelAccount);
            Assert.IsType(eventType, alert.SpecificEvent);
            Assert.Equal(3, alert.SpecificEvent.deviceNumber);
            Assert.Equal(new[] { "https://127.0.0.1/a.jpg", "https://127.0.0.1/b.jpg" }, ((IEHCP_EVENT_PHOTO_IN_SERVER)alert.SpecificEvent).Links);
            Assert.Equal("Hall camera", alert.DeviceLabel);
        }
    }
}
