using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Credentials.ExternalParty
{
    public class ExternalPartySessionTokenParametersDefault : IExternalPartySessionTokenParameters, IExternalPartySessionTokenParametersDefault
    {
        public AuthenticationProviderTypesEnum AuthenticationProvider => AuthenticationProviderTypesEnum.ExternalParty;
        /// <summary>The session holds while its token is one of the user's sessions that the external party authenticated.</summary>
        public void ValidateToken(IAdlSessionUser sessionUser) => this.ValidateSessionTokenHeld(sessionUser);
    }
}
