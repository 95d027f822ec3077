using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty
{
    /// <summary>
    /// The parameters of a session that an external party opened.
    /// </summary>
    public interface IExternalPartySessionTokenParameters
    {
        AuthenticationProviderTypesEnum AuthenticationProvider { get; }
        void ValidateToken(IAdlSessionUser sessionUser);
    }
}
