/*
 * Base for policy acceptance records: each subclass fixes its PoliciesAcceptanceType, which
 * PoliciesAcceptanceData uses as the lookup key, while user, additional data and version stay
 * settable.
 */
using WeR.Infrastructure.Interfaces.Eula;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.PoliciesAcceptance;

public abstract class PolicyAcceptanceDataBase
    : IPolicyAcceptanceDataBase
{
    public abstract PoliciesAcceptanceTypesEnum PoliciesAcceptanceType { get; }
    public IBaseAdlUser User { get; set; }
    public IPolicyAcceptanceDataAdditionalData AdditionalData { get; set; }
    public string Version { get; set; }
}
