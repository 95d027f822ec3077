namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// A user's acceptances, one a policy type.
    /// </summary>
    public interface IPoliciesAcceptanceData : IList<IPolicyAcceptanceDataBase>
    {
        void AddOrUpdate(IPolicyAcceptanceDataBase policyAcceptanceData);
        TAcceptanceData Get<TAcceptanceData>(PoliciesAcceptanceTypesEnum policiesAcceptanceType) where TAcceptanceData : class, IPolicyAcceptanceDataBase;
    }
}
