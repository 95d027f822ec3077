/*
 * An event message on the shared EHCP base that adds the new phone number as a plain string.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Smpp
{
    public class EHCP_Mobile_Phone_Number_Provisioning_Fail : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_Mobile_Phone_Number_Provisioning_Fail
    {
        public string NewPhoneNumber { get; set; }
    }
}
