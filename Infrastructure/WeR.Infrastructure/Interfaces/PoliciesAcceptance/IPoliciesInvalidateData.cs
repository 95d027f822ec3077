/*
 * A mutable list of policy acceptances to withdraw, adding nothing to IList.
 */
namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    public interface IPoliciesInvalidateData : IList<IPolicyInvalidateData>
    {
    }
}
