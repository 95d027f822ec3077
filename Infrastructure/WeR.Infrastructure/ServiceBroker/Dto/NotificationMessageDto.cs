using WeR.Infrastructure.Enums.AdlEventModel;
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
    }
}
