using WeR.Infrastructure.Communication.Affiliated;

namespace WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated
{
    /// <summary>
    /// The affiliated alarm centre (CS) that accounts of affiliated service packages are reported to.
    /// </summary>
    public interface IAffiliatedHandler
    {
        /// <summary>
        /// Tells the alarm centre a paired device's new mobile phone number; false when it refused or failed.
        /// </summary>
        bool UpdateMobilePhoneNumber(AffiliatedMobilePhoneNumberHandlerRequestParameters parameters);
    }
}
