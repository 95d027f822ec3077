/*
 * Carries one device-to-mobile-application pairing record as settable properties with no logic or
 * validation, exposed through IDeviceMobilePairing.
 */
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;


namespace BL.Devices.ADL
{
    public class DeviceMobilePairing : IDeviceMobilePairing
    {
        /// <summary>
        /// Every property starts at its default until a caller sets it: zero for the int ids and
        /// null for the strings and MobilePhoneNumber.
        /// </summary>
        public DeviceMobilePairing()
        {
        }

        public int Id { get; set; }

        public int MobileApplicationId { get; set; }

        public int InstalltionDeviceId { get; set; }

        public string DeviceSerialNumber { get; set; }

        public string DeviceIdentifier { get; set; }

        public string DeviceLabel { get; set; }

        public int PanelId { get; set; }

        public string ClientApplicationType { get; set; }

        public string ClientDeviceIdentifier { get; set; }

        public MobilePhoneNumberDto MobilePhoneNumber { get; set; }
    }
}
