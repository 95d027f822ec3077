/*
 * A mutable list of withdrawal outcomes that adds nothing to IList.
 */
namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    public interface IPoliciesInvalidateDataResult : IList<PolicyInvalidateDataResultDto>
    {
    }
}
