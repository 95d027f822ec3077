/*
 * Produces message text under a fixed en-US culture by having the inherited CreateBody fill sBody,
 * then returning that field.
 */
using System.Globalization;
using WeR.Infrastructure.Interfaces.AdlEventModel;


namespace BL.Notifications.AlertNotificationMessages
{
    public class SmsPushCls : SmsCls
    {
        public SmsPushCls() : base(true)
        {
            CultureInfo = new CultureInfo("en-US");
        }

        public string GetMessage(IAlertMsg alertMsg = null)
        {
            // sBody is only current after this call; alertMsg, null by default, is passed through
            // unchanged.
            CreateBody(alertMsg);
            return sBody;
        }
    }
}
