/*
 * Stores policy acceptance records in a list keyed by PoliciesAcceptanceType. AddOrUpdate keeps
 * one entry per type by removing a same-type entry before appending, and Get finds an entry by
 * type.
 */
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace BL.Users.PoliciesAcceptance;

public class PoliciesAcceptanceData
    : List<IPolicyAcceptanceDataBase>
    , IPoliciesAcceptanceData
{
    public void AddOrUpdate(IPolicyAcceptanceDataBase policyAcceptanceData)
    {
        var existingIfExist = this.GetExistingIfExistByType(policyAcceptanceData.PoliciesAcceptanceType);

        if (existingIfExist != null)
        {
            // Only the first same-type entry is removed; duplicates added straight through
            // List.Add remain.
            base.Remove(existingIfExist);
        }

        // The replacement is appended, so updating a type moves it to the end of the list.
        base.Add(policyAcceptanceData);
    }

    public TAcceptanceData? Get<TAcceptanceData>(PoliciesAcceptanceTypesEnum policiesAcceptanceType)
        where TAcceptanceData : class, IPolicyAcceptanceDataBase
    {
        // Yields null when no entry has this type or when the entry is not a TAcceptanceData.
        return this.GetExistingIfExistByType(policiesAcceptanceType) as TAcceptanceData;
    }

    private IPolicyAcceptanceDataBase? GetExistingIfExistByType(PoliciesAcceptanceTypesEnum policiesAcceptanceType)
    {
        return this.FirstOrDefault(o => o.PoliciesAcceptanceType == policiesAcceptanceType);
    }
}
