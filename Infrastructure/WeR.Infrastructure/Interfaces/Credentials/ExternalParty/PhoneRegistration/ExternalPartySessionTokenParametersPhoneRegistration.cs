/*
 * Checks a session opened by phone registration. It resolves the device data manager and refuses
 * with Refuse's default InvalidToken code when MobilePhoneNumber is not registered. Unlike the
 * IxbeNex check, it ignores the session user and looks at no session tokens.
 */
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration
{
    public class ExternalPartySessionTokenParametersPhoneRegistration : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersPhoneRegistration
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider => AuthenticationProviderTypesEnum.ExternalPartyPhoneRegistration;
        /// <summary>
        /// The caller sets this before ValidateToken, and it is the check's only input.
        /// </summary>
        public string MobilePhoneNumber { get; set; }
        /// <summary>A session opened by registering a phone holds while that phone stays registered (paired with a device).</summary>
        public void ValidateToken(IAdlSessionUser sessionUser) => ExternalPartySessionTokenParametersExtensions.Refuse(
            !IocManager.Instance.Resolve<IDevicesDataManagerAdl>().IsMobilePhoneRegistered(MobilePhoneNumber), $"Phone {MobilePhoneNumber} is not registered");
    }
}
