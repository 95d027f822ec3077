using System;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An alert to send to caregivers by one channel (e-mail, SMS or push).
    /// </summary>
    public interface INotificationMessagePayload : IServerMessagePayload
    {
        NotificationTypes NotificationType { get; set; }
        int CpId { get; set; }
        eAlertGroupType AlrtGroupType { get; set; }
        E_AlertType AlrtSubType { get; set; }
        DateTime AlertDateTime { get; set; }
        string Severity { get; set; }
        string GenericParam { get; set; }
        string DeviceLabel { get; set; }
        int AlertIdDb { get; set; }
        IAlertMsg AlertMsg { get; set; }
    }
}
