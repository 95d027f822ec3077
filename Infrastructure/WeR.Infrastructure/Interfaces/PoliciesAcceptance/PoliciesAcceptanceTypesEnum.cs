namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// The policies a user accepts.
    /// </summary>
    public enum PoliciesAcceptanceTypesEnum
    {
        Eula,
        Cookies,
        // the cookies policy under the name its acceptance gives it: one policy
        CookiesPolicyAcceptance = Cookies
    }
}
