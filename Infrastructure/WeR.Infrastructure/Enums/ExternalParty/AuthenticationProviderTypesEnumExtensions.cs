namespace WeR.Infrastructure.Enums.ExternalParty
{
    public static class AuthenticationProviderTypesEnumExtensions
    {
        /// <summary>
        /// A session opened with a device owns the device; any other, the user.
        /// </summary>
        public static SessionOwnerTypeEnum GetSessionOwner(this AuthenticationProviderTypesEnum authenticationProvider)
        {
            return authenticationProvider == AuthenticationProviderTypesEnum.ExternalPartyWithDevice ? SessionOwnerTypeEnum.Device : SessionOwnerTypeEnum.User;
        }
    }
}
