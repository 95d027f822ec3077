using ElraRa.Infrastructure.Interfaces.Eula;
using ElraRa.Infrastructure.Interfaces.PoliciesAcceptance;
using ElraRa.Infrastructure.Interfaces.Users;

namespace BL.Users.PoliciesAcceptance;

public abstract class PolicyAcceptanceDataBase
    : IPolicyAcceptanceDataBase
{
    public abstract PoliciesAcceptanceTypesEnum PoliciesAcceptanceType { get; }
    public IBaseAdlUser User { get; set; }
    public IPolicyAcceptanceDataAdditionalData AdditionalData { get; set; }
    public string Version { get; set; }
}
