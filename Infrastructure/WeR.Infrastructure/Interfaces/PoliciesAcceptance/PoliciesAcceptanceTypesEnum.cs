namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// The policies a user accepts.
    /// </summary>
    public enum PoliciesAcceptanceTypesEnum
    {
        Eula,
        Cookies,
        CookiesPolicyAcceptance
    }
}
