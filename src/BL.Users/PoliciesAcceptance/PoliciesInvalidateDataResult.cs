/*
 * A plain list of per-policy invalidation results that callers can consume through the results
 * interface.
 */
namespace BL.Users.PoliciesAcceptance
{
    using System.Collections.Generic;

    using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

    public class PoliciesInvalidateDataResult : List<PolicyInvalidateDataResultDto>, IPoliciesInvalidateDataResult
    {
    }
}
