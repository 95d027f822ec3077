using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Credentials.ExternalParty
{
    public class ExternalPartySessionTokenParametersTorviDex : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersTorviDex
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider => AuthenticationProviderTypesEnum.ExternalPartyTorviDex;
        /// <summary>The session holds while its token is one of the user's sessions that TorviDex authenticated.</summary>
        public void ValidateToken(IAdlSessionUser sessionUser) => this.ValidateSessionTokenHeld(sessionUser);
    }
}
