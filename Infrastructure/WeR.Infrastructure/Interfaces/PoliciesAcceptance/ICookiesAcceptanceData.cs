/*
 * Adds no members to IPolicyAcceptanceDataBase; it is that contract under its own type.
 */
namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// Inherits the policy type, user, additional data and version unchanged.
    /// </summary>
    public interface ICookiesAcceptanceData : IPolicyAcceptanceDataBase
    {
    }
}
