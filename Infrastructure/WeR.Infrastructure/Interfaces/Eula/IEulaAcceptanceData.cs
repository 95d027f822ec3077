/*
 * Marks EULA acceptance data; it adds no members to the policy acceptance base.
 */
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace WeR.Infrastructure.Interfaces.Eula
{
    public interface IEulaAcceptanceData : IPolicyAcceptanceDataBase
    {
    }
}
