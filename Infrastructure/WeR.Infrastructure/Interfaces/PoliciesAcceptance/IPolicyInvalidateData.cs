using WeR.Infrastructure.Interfaces.Users;

namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// A policy whose acceptance by a user is to be withdrawn.
    /// </summary>
    public interface IPolicyInvalidateData
    {
        IBaseAdlUser User { get; set; }
        PoliciesAcceptanceTypesEnum PolicyType { get; set; }
        int UserId { get; set; }
    }
}
