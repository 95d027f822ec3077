/*
 * A cookie-policy acceptance record; it adds nothing to the base record.
 */
namespace WeR.Infrastructure.Interfaces.Eula
{
    public interface IUserCookiesHistoryRecord : IUserPolicyAcceptanceHistoryRecord
    {
    }
}
