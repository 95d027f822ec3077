/*
 * Describes a pairing that links a device installed on a panel to a mobile application, together
 * with the client application details and a phone number.
 */
using WeR.Infrastructure.Interfaces.Notification;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A device paired with a mobile application.
    /// </summary>
    public interface IDeviceMobilePairing
    {
        int Id { get; set; }
        int MobileApplicationId { get; set; }
        int InstalltionDeviceId { get; set; }
        string DeviceSerialNumber { get; set; }
        string DeviceIdentifier { get; set; }
        string DeviceLabel { get; set; }
        int PanelId { get; set; }
        /// <summary>
        /// With ClientDeviceIdentifier, this is the same kind of pair, an application type and a
        /// device identifier, that a push registration is looked up by.
        /// </summary>
        string ClientApplicationType { get; set; }
        string ClientDeviceIdentifier { get; set; }
        MobilePhoneNumberDto MobilePhoneNumber { get; set; }
    }
}
