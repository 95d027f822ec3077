using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.Interfaces.Credentials.ExternalParty
{
    /// <summary>
    /// The checks of the sessions that external parties opened.
    /// </summary>
    public static class ExternalPartySessionTokenParametersExtensions
    {
        /// <summary>
        /// Refuses the session unless its token is still one of its user's sessions authenticated by the parameters'
        /// provider (a session token ends at log-out).
        /// </summary>
        public static void ValidateSessionTokenHeld(this IExternalPartySessionTokenParameters parameters, IAdlSessionUser sessionUser) =>
            Refuse(!IocManager.Instance.Resolve<IADLUserDataAccess>().IsUserSessionToken(sessionUser.UserId, sessionUser.UserToken, parameters.AuthenticationProvider),
                $"Session token ended ({parameters.AuthenticationProvider})");

        /// <summary>Refuses the credentials (AuthorizationException with the response code) when <paramref name="refused"/>.</summary>
        public static void Refuse(bool refused, string message, ResponseCode response = ResponseCode.InvalidToken)
        {
            if (refused)
                throw new AuthorizationException(message) { Response = response };
        }
    }
}
