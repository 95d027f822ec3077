/*
 * Vendor-level emergency call settings: just the phone number to call.
 */
namespace WeR.Infrastructure.Interfaces.Settings.Adl
{
    public interface IActiveEmergencyCallVendorSettings
    {
        string PhoneNumber { get; set; }
    }
}
