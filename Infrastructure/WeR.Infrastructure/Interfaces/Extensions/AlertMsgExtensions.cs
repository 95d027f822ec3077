using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Extensions
{
    public static class AlertMsgExtensions
    {
        /// <summary>
        /// Whether the alert came from a mobile application (it carries the application's id).
        /// </summary>
        public static bool IsMobile(this IAlertMsg alertMsg)
        {
            return alertMsg.AlertAttributes?.TryGetAttributeByType(AlertAttributeTypeEnum.MOBILE_ID) != null;
        }
    }
}
