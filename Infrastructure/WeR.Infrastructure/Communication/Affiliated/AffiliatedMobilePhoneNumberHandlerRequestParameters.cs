using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.Infrastructure.Communication.Affiliated
{
    /// <summary>
    /// A paired device's new mobile phone number for the affiliated alarm centre, with the numbers it replaces.
    /// </summary>
    public class AffiliatedMobilePhoneNumberHandlerRequestParameters
    {
        public string Account { get; set; }
        public MobilePhoneNumberDto MobilePhoneNumber { get; set; }
        public List<string> OldMobilePhoneNumbersInLocalFormat { get; set; }
    }
}
