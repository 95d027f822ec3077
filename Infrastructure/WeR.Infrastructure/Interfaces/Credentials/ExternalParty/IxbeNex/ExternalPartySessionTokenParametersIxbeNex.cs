using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty.IxbeNex
{
    public class ExternalPartySessionTokenParametersIxbeNex : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersIxbeNex
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider => AuthenticationProviderTypesEnum.ExternalPartyIxbeNex;
        /// <summary>The session holds while its token is one of the user's sessions that IxbeNex authenticated.</summary>
        public void ValidateToken(IAdlSessionUser sessionUser) => this.ValidateSessionTokenHeld(sessionUser);
    }
}
