using System.Collections.Generic;
using System.Linq;
using Adl.Tests.Parsing;
using BL.Notifications;
using BL.Notifications.Filter;
using BL.Notifications.Push;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Settings;
using Xunit;
using static Adl.Tests.Notifications.NotificationsTestDoubles;

namespace Adl.Tests.Notifications
{
    [Collection("IocManager.Instance")]
    public class NotificationsFilterTests
    {
        /// <summary>Users 1 and 3 want alerts of fire; user 2 wants nothing.</summary>
        private static readonly INotificationPreferencesDal Preferences = Fake<INotificationPreferencesDal>.Of(new()
        {
            ["GetNotificationMethodsFor"] = a => (int)a[0] != 2 && (int)a[1] == 30 && (EHCP_EVENT)a[2] == EHCP_EVENT.FIRE_ALERT
                ? new List<NotificationMethodTypesEnum> { NotificationMethodTypesEnum.Alert }
                : new List<NotificationMethodTypesEnum>()
        });

        [Fact]
        public void MethodsAreTheUsersPreferencesForThePanelAndEvent()
        {
            var filter = new NotificationsFilter(Preferences);

            Assert.Equal(new[] { NotificationMethodTypesEnum.Alert }, filter.GetNotificationMethodsFor(1, 30, EHCP_EVENT.FIRE_ALERT));
            Assert.Empty(filter.GetNotificationMethodsFor(2, 30, EHCP_EVENT.FIRE_ALERT));
            Assert.Empty(filter.GetNotificationMethodsFor(1, 30, EHCP_EVENT.DOOR));
        }

        [Fact]
        public void AlertPushesGoOnlyToUsersWhoWantAlertsOfTheEvent()
        {
            var ioc = IocManager.Instance;
            ioc.RegisterType<IPushNotificationSenderIdentifier, PushNotificationSenderIdentifier>();
            ioc.RegisterType<IPushNotificationInputParameters, PushNotificationInputParameters>();
            ioc.RegisterType<IPushNotificationRecipient, PushNotificationRecipient>();
            ioc.RegisterType<IPushNotificationInputMessage, PushNotificationInputMessage>();
            var users = new List<IMobileApplicationPushDataWithUserData>
            {
                UserPushData("TorviDex", 1, "token-1"), UserPushData("TorviDex", 2, "token-2"), UserPushData("TorviDex", 3, "token-3")
            };
            var devices = Fake<IDevicesDataManagerAdl>.Of(new() { ["GetMobileApplicationsPushDataWithUsersForPanel"] = a => (int)a[0] == 30 ? users : null });
            var built = new List<PushNotificationInputMessageBuilderInput>();
            var builderFactory = Fake<IPushNotificationInputMessageBuilderFactory>.Of(new()
            {
                ["Build"] = a => { built.Add((PushNotificationInputMessageBuilderInput)a[0]); return new PushNotificationInputMessage { Boby = "pushed" }; }
            });
            var sent = new List<IPushNotificationInputParameters>();
            var pushFactory = Fake<IPushNotificationFactory>.Of(new() { ["Send"] = a => { sent.Add((IPushNotificationInputParameters)a[1]); return null; } });
            var handler = new PushNotificationHandler(Fake<INotificationsDataAccess>.Of(), devices, pushFactory, new NotificationsFilter(Preferences), builderFactory);

            handler.SendPushNotificationAlert(new PushAlertMessageInputParametersDto
            {
                PanelId = 30, MessageBody = "SMS text", DeviceLabel = "Kitchen", AlertMsg = Alert(EHCP_EVENT.FIRE_ALERT)
            });

            Assert.Equal(new[] { "token-1", "token-3" }, sent.Select(o => o.PushData.Recipients.Single()));
            Assert.All(sent, o => Assert.Equal("pushed", o.Message.Boby));
            Assert.All(built, o => Assert.Equal(("SMS text", EHCP_EVENT.FIRE_ALERT, "Kitchen"), (o.MessageBodyFromSms, o.EventType, o.DeviceLabel)));
        }
    }
}
