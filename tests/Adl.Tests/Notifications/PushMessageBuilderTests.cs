using System.Collections.Generic;
using BL.Notifications.Push;
using BL.Notifications.Push.Builder;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Resources;
using Adl.Tests.Parsing;
using Xunit;
using static Adl.Tests.Notifications.NotificationsTestDoubles;

namespace Adl.Tests.Notifications
{
    [Collection("IocManager.Instance")]
    public class PushMessageBuilderTests
    {
        private static readonly Dictionary<string, string> Texts = new()
        {
            ["FIRE_ALERT"] = "Smoke in {0}",
            ["GLASSBREAK"] = "Glass broken in {0}",
            ["OPEN"] = "Window open in {0}",
            ["CHL"] = "Carbon monoxide, code {0}",
            ["DOOR"] = "Door alarm, code {0}",
            ["BATTERY"] = "Battery low in {0}",
            ["LORSARIX_MOTION_DETECTED"] = "Motion in {0}",
            ["LORSARIX_WATER_LEAKAGE"] = "Water in {0}",
            ["EV_I_GLOBAL_ALT_PANIC_START"] = "Help was called",
            ["EV_I_GLOBAL_ALT_PANIC_OW"] = "Help call handled",
            ["EV_I_GLOBAL_ALT_CANCEL"] = "Help call cancelled"
        };

        public PushMessageBuilderTests()
        {
            var resources = new ResourceLocalizedValueDtoCollection();
            foreach (var text in Texts)
            {
                resources.Add(new ResourceLocalizedValueDto { Key = text.Key, Value = text.Value, LanguageId = 1, EntityType = ResourceLocalizedEntityTypesEnum.Push });
            }
            Use(Fake<IResourceLocalizedDataAccess>.Of(new() { ["GetLocalizedResourcesForEntityType"] = _ => resources }));

            var ioc = IocManager.Instance;
            ioc.RegisterType<IPushNotificationInputMessage, PushNotificationInputMessage>();
            ioc.RegisterType<IPushNotificationInputMessageBuilderEventFactory, PushNotificationInputMessageBuilderEventFactory>();
            ioc.RegisterType<IPushNotificationInputMessageBuilder, PushNotificationInputMessageBuilderDefault>("Default");
            ioc.RegisterType<IPushNotificationInputMessageBuilder, PushNotificationInputMessageBuilderTorviDex>("TorviDex");
            foreach (var builder in new[]
                     {
                         typeof(PushNotificationInputMessageBuilderEventTorviDexFireAlert), typeof(PushNotificationInputMessageBuilderEventTorviDexGlassBreak),
                         typeof(PushNotificationInputMessageBuilderEventTorviDexWindowOpen), typeof(PushNotificationInputMessageBuilderEventTorviDexCarbonMonoxideAlarm),
                         typeof(PushNotificationInputMessageBuilderEventTorviDexDoorOpen), typeof(PushNotificationInputMessageBuilderEventTorviDexLowBattery),
                         typeof(PushNotificationInputMessageBuilderEventTorviDexMotionDetected), typeof(PushNotificationInputMessageBuilderEventTorviDexWaterLeakage),
                         typeof(PushNotificationInputMessageBuilderEventTorviDexPanic), typeof(PushNotificationInputMessageBuilderEventTorviDexPanicHandled),
                         typeof(PushNotificationInputMessageBuilderEventTorviDexEmergencyAlarmCancelled)
                     })
            {
                ioc.RegisterType(typeof(IPushNotificationInputMessageBuilderEvent), builder, builder.Name);
            }
        }

        private static PushNotificationInputMessageBuilderInput Input(EHCP_EVENT ehcpEvent, string vendor) => new()
        {
            UserPushData = UserPushData(vendor),
            EventType = ehcpEvent,
            MessageBodyFromSms = "SMS text of the alert",
            DeviceLabel = "Hall sensor",
            AlertMsg = Alert(ehcpEvent, (AlertAttributeTypeEnum.ZoneName, "Kitchen"), (AlertAttributeTypeEnum.AREA, "Garden"),
                (AlertAttributeTypeEnum.CHL_MSG_CODE, "42"))
        };

        [Fact]
        public void OtherVendorsGetTheSmsTextFromTheDefaultBuilder()
        {
            var message = new PushNotificationInputMessageBuilderFactory().Build(Input(EHCP_EVENT.FIRE_ALERT, "OtherVendor"));

            Assert.Equal("SMS text of the alert", message.Boby);
            Assert.Null(message.Title);
            Assert.Null(message.IrregularBodyValues);
        }

        [Fact]
        public void TorviDexEventsWithoutABuilderGetNoText()
        {
            var message = new PushNotificationInputMessageBuilderFactory().Build(Input(EHCP_EVENT.ALARM_GENERAL, "torvidex"));

            Assert.Null(message.Boby);
            Assert.Null(message.Title);
        }

        [Theory]
        [InlineData(EHCP_EVENT.FIRE_ALERT, "CHL Alert!", "fire.mp3", "CHL", "Smoke in Kitchen")]
        [InlineData(EHCP_EVENT.GLASSBREAK, "CHL Alert!", "glass.mp3", "CHL", "Glass broken in Kitchen")]
        [InlineData(EHCP_EVENT.OPEN, "CHL Alert!", "door.mp3", "CHL", "Window open in Kitchen")]
        [InlineData(EHCP_EVENT.CHL, "CHL Alert!", "co.mp3", "CHL", "Carbon monoxide, code 42")]
        [InlineData(EHCP_EVENT.DOOR, "CHL Alert!", "door.mp3", "CHL", "Door alarm, code 42")]
        [InlineData(EHCP_EVENT.BATTERY, "Battery Alert!", "sos.mp3", "Battery", "Battery low in Hall sensor")]
        [InlineData(EHCP_EVENT.LORSARIX_MOTION_DETECTED, "LORSARIX Alert!", "motion.mp3", "LORSARIX", "Motion in Garden")]
        [InlineData(EHCP_EVENT.LORSARIX_WATER_LEAKAGE, "LORSARIX Alert!", "flood.mp3", "LORSARIX", "Water in Garden")]
        public void TorviDexEventBuildersFillTitleBodyAndType(EHCP_EVENT ehcpEvent, string title, string sound, string type, string body)
        {
            var message = new PushNotificationInputMessageBuilderFactory().Build(Input(ehcpEvent, "TorviDex"));

            Assert.Equal(title, message.Title);
            Assert.Equal(body, message.Boby);
            Assert.Equal(sound, message.SoundFile);
            Assert.Equal(new Dictionary<string, string> { ["type"] = type }, message.IrregularBodyValues);
            Assert.Equal(PushNotificationInputMessagePriority.Normal, message.Priority);
        }

        [Theory]
        [InlineData(EHCP_EVENT.EV_I_GLOBAL_ALT_PANIC_START, "sos.mp3", "4005", "Help was called", true)]
        [InlineData(EHCP_EVENT.EV_I_GLOBAL_ALT_PANIC_OW, "", "4010", "Help call handled", false)]
        [InlineData(EHCP_EVENT.EV_I_GLOBAL_ALT_CANCEL, "", "4012", "Help call cancelled", false)]
        public void PanicBuildersSendTheOperatorActionAndPanelTime(EHCP_EVENT ehcpEvent, string sound, string opact, string body, bool utc)
        {
            var input = Input(ehcpEvent, "TorviDex");
            var time = utc ? input.AlertMsg.PanelUtcTime : input.AlertMsg.PanelTime;

            var message = new PushNotificationInputMessageBuilderFactory().Build(input);

            Assert.Equal("Panic Alert!", message.Title);
            Assert.Equal(body, message.Boby);
            Assert.Equal(sound, message.SoundFile);
            Assert.Equal("PERS", message.IrregularBodyValues["type"]);
            Assert.Equal(opact, message.IrregularBodyValues["opact"]);
            Assert.Equal((time - new DateTime(1970, 1, 1)).TotalSeconds.ToString("N0"), message.IrregularBodyValues["timestamp"]);
        }
    }
}
