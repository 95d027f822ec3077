/*
 * Carries one alert to be notified, with flags for push, email and SMS. ToPayload copies the
 * alert's fields into a notification payload for one channel, built by the
 * IServerMessagePayloadFactory resolved from the IoC container.
 */
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.ServiceBroker.Dto
{
    /// <summary>
    /// An alert to notify, with the channels it goes by.
    /// </summary>
    public class NotificationMessageDto
    {
        public int CpId { get; set; }
        public eAlertGroupType AlrtGroupType { get; set; }
        public E_AlertType AlrtSubType { get; set; }
        public DateTime AlrtDateTime { get; set; }
        public string DeviceLabel { get; set; }
        public string Severity { get; set; }
        public string GenericParam { get; set; }
        public int AlertIdDb { get; set; }
        public bool PushNotification { get; set; }
        public bool EmailNotification { get; set; }
        public bool SmsNotification { get; set; }
        public IAlertMsg AlertMsg { get; set; }

        /// <summary>The notification handler's message sending this alert by the channel given.</summary>
        public INotificationMessagePayload ToPayload(NotificationTypes notificationType)
        {
            // The factory is resolved from the global IocManager on every call, so the container
            // must be set up before this runs.
            var payload = IocManager.Instance.Resolve<IServerMessagePayloadFactory>().Build<INotificationMessagePayload>();
            // The three channel flags are not copied; only the notificationType passed in tells
            // the payload which channel it goes by.
            payload.NotificationType = notificationType;
            payload.CpId = CpId;
            payload.AlrtGroupType = AlrtGroupType;
            payload.AlrtSubType = AlrtSubType;
            // AlrtDateTime goes to the payload's AlertDateTime; the two names differ.
            payload.AlertDateTime = AlrtDateTime;
            payload.Severity = Severity;
            payload.GenericParam = GenericParam;
            payload.DeviceLabel = DeviceLabel;
            payload.AlertIdDb = AlertIdDb;
            // The reference is copied, so the payload and this object share one IAlertMsg.
            payload.AlertMsg = AlertMsg;
            return payload;
        }
    }
}
