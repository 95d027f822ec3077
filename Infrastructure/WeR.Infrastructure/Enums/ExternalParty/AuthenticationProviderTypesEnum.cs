/*
 * Providers that can authenticate a session; GetSessionOwner makes ExternalPartyWithDevice
 * sessions device-owned and every other one user-owned.
 */
namespace WeR.Infrastructure.Enums.ExternalParty
{
    /// <summary>
    /// Who authenticated a session.
    /// </summary>
    public enum AuthenticationProviderTypesEnum
    {
        ExternalParty,
        ExternalPartyIxbeNex,
        ExternalPartyPhoneRegistration,
        ExternalPartyPhoneRegistrationTemp,
        ExternalPartyTorviDex,
        ExternalPartyWithDevice
    }
}
