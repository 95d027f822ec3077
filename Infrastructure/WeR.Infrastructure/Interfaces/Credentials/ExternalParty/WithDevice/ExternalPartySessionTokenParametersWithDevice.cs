using System;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.WithDevice
{
    public class ExternalPartySessionTokenParametersWithDevice : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersWithDevice
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider { get; set; }
        public void ValidateToken(IAdlSessionUser sessionUser) => throw new NotImplementedException();
    }
}
