using System;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex
{
    public class ExternalPartySessionTokenParametersIxbeNex : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersIxbeNex
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider { get; set; }
        public void ValidateToken(IAdlSessionUser sessionUser) => throw new NotImplementedException();
    }
}
