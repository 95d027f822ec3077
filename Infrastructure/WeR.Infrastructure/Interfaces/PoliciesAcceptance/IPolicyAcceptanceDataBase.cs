/*
 * One user's acceptance of one policy: who accepted, which version and any additional data.
 */
using WeR.Infrastructure.Interfaces.Eula;
using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// A user's acceptance of one policy.
    /// </summary>
    public interface IPolicyAcceptanceDataBase
    {
        /// <summary>
        /// Get-only, so the implementing class fixes the policy type and a caller cannot change it.
        /// </summary>
        PoliciesAcceptanceTypesEnum PoliciesAcceptanceType { get; }
        IBaseAdlUser User { get; set; }
        IPolicyAcceptanceDataAdditionalData AdditionalData { get; set; }
        string Version { get; set; }
    }
}
