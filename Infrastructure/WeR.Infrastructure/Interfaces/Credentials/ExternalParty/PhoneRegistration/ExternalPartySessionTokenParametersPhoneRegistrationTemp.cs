using System;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.PhoneRegistration
{
    public class ExternalPartySessionTokenParametersPhoneRegistrationTemp : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersPhoneRegistrationTemp
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider { get; set; }
        public void ValidateToken(IAdlSessionUser sessionUser) => throw new NotImplementedException();
    }
}
