using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace WeR.Infrastructure.Interfaces.Eula
{
    /// <summary>
    /// When a user accepted a policy.
    /// </summary>
    public interface IUserPolicyAcceptanceHistoryRecord
    {
        DateTime? AcceptanceDate { get; set; }
        PoliciesAcceptanceTypesEnum PoliciesAcceptanceType { get; }
    }
}
