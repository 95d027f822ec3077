/*
 * Carries a serializable session user and checks it: a non-positive user id is rejected first,
 * then any external-party token parameters check this user. The session owner type comes from
 * their authentication provider when present.
 */
using System;
using WeR.Infrastructure.Enums.ExternalParty;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Interfaces.Credentials.ExternalParty;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.JsonEntities;

namespace BL.Users.User
{
    [Serializable]
    public class AdlSessionUser : IAdlSessionUser
    {
        #region Clud

        public int UserId { get; set; }
        public AdlUserRolesEnum Role { get; set; }
        public int VendorId { get; set; }
        public DateTime IssueTime { get; set; }
        public IExternalPartySessionTokenParameters? ExternalPartySessionTokenParameters { get; set; }
        public string? UserToken { get; set; }

        #endregion Clud

        public void ValidateToken()
        {
            // For example, UserId 0 throws InvalidToken here, so the external-party parameters are
            // never consulted.
            if (UserId <= 0)
                throw new AuthorizationException("Token Not Found") { Response = ResponseCode.InvalidToken };

            // Null parameters skip the external check, so a positive UserId alone passes.
            ExternalPartySessionTokenParameters?.ValidateToken(this);
        }

        public SessionOwnerTypeEnum SessionTokenOwnerType
        {
            get
            {
                // Without external-party parameters, the owner type falls back to a default
                // computed for this user.
                if (ExternalPartySessionTokenParameters == null)
                    return this.GetSessionTokenOwnerTypeDefaultValue();

                return ExternalPartySessionTokenParameters.AuthenticationProvider.GetSessionOwner();
            }
        }
    }
}
