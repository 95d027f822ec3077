using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// A device of an ADL account: a sensor, a camera, a mobile device, the panel itself...
    /// </summary>
    public interface IDeviceAdl
    {
        int Id { get; set; }
        int DeviceId { get; set; }
        int DeviceFamily { get; set; }
        DEVICE_TYPE? BaseDeviceType { get; set; }

        /// <summary>
        /// The kind of device, worked out from the activity type and whether it is a camera.
        /// </summary>
        AdlDeviceTypeEnum DeviceType { get; }

        string DeviceIdentifier { get; set; }
        string Serial { get; set; }
        ActvtTypes ActivityType { get; set; }
        string Label { get; set; }
        IPanelInformationRecordAttributeCollection DeviceAttributes { get; set; }
        bool IsCamera { get; set; }
        DateTime CreatedUtc { get; set; }
        DateTime UpdatedUtc { get; set; }
        DateTime RegistrationProcessStartUtc { get; set; }
        AdlHardwareDeviceTypeEnum? HardwareType { get; set; }
        IDeviceAdl RelatedDevice { get; set; }
        IDeviceAssociationCollection DeviceAssociations { get; }

        /// <summary>
        /// Whether a registration process was started for the device.
        /// </summary>
        bool RegistrationProcessHasValue();
    }
}
