using WeR.Infrastructure.Enums.ExternalParty;

namespace WeR.Infrastructure.Interfaces.Users
{
    public static class AdlSessionUserExtensions
    {
        /// <summary>
        /// The owner of a session that no external party opened: its user.
        /// </summary>
        public static SessionOwnerTypeEnum GetSessionTokenOwnerTypeDefaultValue(this IAdlSessionUser sessionUser)
        {
            return SessionOwnerTypeEnum.User;
        }
    }
}
