/*
 * List of policy invalidation entries exposed as IPoliciesInvalidateData; it adds no members.
 */
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace BL.Users.PoliciesAcceptance;

public class PoliciesInvalidateData
    : List<IPolicyInvalidateData>
    , IPoliciesInvalidateData;
