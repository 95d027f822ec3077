using System;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Credentials.ExternalParty
{
    public class ExternalPartySessionTokenParametersDefault : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersDefault
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider { get; set; }
        public void ValidateToken(IAdlSessionUser sessionUser) => throw new NotImplementedException();
    }
}
