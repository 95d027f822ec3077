using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Device
{
    /// <summary>
    /// The devices associated with a parent device.
    /// </summary>
    public interface IDeviceAssociationCollection : IList<IDeviceAssociation>
    {
        IDeviceAdl ParentDevice { get; set; }

        /// <summary>
        /// Removes the association with the device; false when there was none.
        /// </summary>
        bool RemoveAssociation(IDeviceAdl relatedDevice);

        /// <summary>
        /// Associates the device after the association's validators accept it; nothing when it is already associated so.
        /// </summary>
        void AddAssociation(IDeviceAdl associatedDevice, DeviceAssociationTypes associationType);
    }
}
