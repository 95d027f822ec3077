/*
 * A EULA acceptance record that adds the accepted version and its link.
 */
namespace WeR.Infrastructure.Interfaces.Eula
{
    public interface IUserEulaHistoryRecord : IUserPolicyAcceptanceHistoryRecord
    {
        string Version { get; set; }
        string Link { get; set; }
    }
}
