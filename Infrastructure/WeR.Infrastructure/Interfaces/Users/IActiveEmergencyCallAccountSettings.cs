/*
 * Account-level emergency call settings: one flag on whether modifications are allowed.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IActiveEmergencyCallAccountSettings
    {
        bool AllowModifications { get; set; }
    }
}
