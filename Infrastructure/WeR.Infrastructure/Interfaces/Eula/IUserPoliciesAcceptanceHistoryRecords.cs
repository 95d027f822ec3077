/*
 * A user's policy acceptance records kept as a list. A record can be added or replaced, and one
 * can be fetched by policy type as a chosen record kind.
 */
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace WeR.Infrastructure.Interfaces.Eula
{
    public interface IUserPoliciesAcceptanceHistoryRecords : IList<IUserPolicyAcceptanceHistoryRecord>
    {
        void AddOrUpdate(IUserPolicyAcceptanceHistoryRecord policyAcceptanceData);
        TAcceptanceData Get<TAcceptanceData>(PoliciesAcceptanceTypesEnum policiesAcceptanceType) where TAcceptanceData : class, IUserPolicyAcceptanceHistoryRecord;
    }
}
