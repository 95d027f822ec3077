/*
 * Holds a user's policy acceptance records as a list, looked up by acceptance type through one
 * first-match search that AddOrUpdate and Get share.
 */
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.Eula;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace BL.Users.Eula
{
    [Aspects.OrionSerializable]
    public class UserPoliciesAcceptanceHistoryRecords : List<IUserPolicyAcceptanceHistoryRecord>, IUserPoliciesAcceptanceHistoryRecords
    {
        public void AddOrUpdate(IUserPolicyAcceptanceHistoryRecord policyAcceptanceData)
        {
            var existing = GetExistingIfExistByType(policyAcceptanceData.PoliciesAcceptanceType);
            if (existing != null)
            {
                Remove(existing);
            }
            // The new record is appended at the end, so replacing a record moves that type to the
            // last position.
            Add(policyAcceptanceData);
        }

        public TAcceptanceData Get<TAcceptanceData>(PoliciesAcceptanceTypesEnum policiesAcceptanceType) where TAcceptanceData : class, IUserPolicyAcceptanceHistoryRecord
        {
            // Yields null both when no record has this type and when the found record is not a
            // TAcceptanceData.
            return GetExistingIfExistByType(policiesAcceptanceType) as TAcceptanceData;
        }

        private IUserPolicyAcceptanceHistoryRecord GetExistingIfExistByType(PoliciesAcceptanceTypesEnum policiesAcceptanceType)
        {
            return this.FirstOrDefault(o => o.PoliciesAcceptanceType == policiesAcceptanceType);
        }
    }
}
