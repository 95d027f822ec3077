using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// An alert to send as push notifications to the users of its panel.
    /// </summary>
    public class PushAlertMessageInputParametersDto
    {
        public int PanelId { get; set; }
        public eAlertGroupType AlertType { get; set; }
        public E_AlertType SpecificAlertType { get; set; }
        public DateTime dDt { get; set; }
        public string Severity { get; set; }
        public string Parameter { get; set; }
        public string DeviceLabel { get; set; }
        public int AlertIdDb { get; set; }
        public IAlertMsg AlertMsg { get; set; }
        public string MessageBody { get; set; }
    }
}
