/*
 * Keeps one device's links to other devices, each pairing a related device with an association
 * type. Adding skips a pair already present and runs every registered validator whose ShouldRun
 * accepts the type, passing the parent and the new device. Only then does it build the association
 * through the IoC container and append it. Removal matches on the device identifier alone.
 */
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;
using PostSharp.Patterns.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace BL.Devices.ADL
{
    public class DeviceAssociation : IDeviceAssociation
    {
        private IDeviceAdl _relatedDevice;
        private DeviceAssociationTypes _associationType;

        [Log]
        public IDeviceAdl RelatedDevice
        {
            get
            {
                return this._relatedDevice;
            }
            set
            {
                this._relatedDevice = value;
            }
        }

        [Log]
        public DeviceAssociationTypes AssociationType
        {
            get
            {
                return this._associationType;
            }
            set
            {
                this._associationType = value;
            }
        }
    }

    public class DeviceAssociationCollection : List<IDeviceAssociation>, IDeviceAssociationCollection
    {
        #region Private Attributes

        private IDeviceAdl parentDevice;

        #endregion

        #region Properties

        [Log]
        public IDeviceAdl ParentDevice
        {
            get { return this.parentDevice; }
            set { this.parentDevice = value; }
        }

        #endregion

        #region Implement IDeviceAssociationCollection

        [Log]
        public bool RemoveAssociation(IDeviceAdl relatedDevice)
        {
            // Compares DeviceIdentifier only, so the first association with that device is removed
            // whatever its type; a device linked under two types needs two calls.
            var itemToRemove = this.FirstOrDefault(o => o.RelatedDevice.DeviceIdentifier == relatedDevice.DeviceIdentifier);
            if (itemToRemove == null) return false;
            this.Remove(itemToRemove);
            return true;
        }

        [Log]
        public void AddAssociation(IDeviceAdl associatedDevice, DeviceAssociationTypes associationType)
        {
            // A duplicate needs both the same identifier and the same type, so one device may be
            // added once per type; a repeat returns without running validators.
            if (this.FirstOrDefault(o => o.RelatedDevice.DeviceIdentifier == associatedDevice.DeviceIdentifier && o.AssociationType == associationType) != null) return;

            // Validators run before anything is added, so one that throws leaves the collection
            // unchanged; ParentDevice is passed as it stands, null if never assigned.
            foreach (var validator in IocManager.Instance.ResolveAll<IDeviceAssociationValidator>().Where(o => o.ShouldRun(associationType)))
            {
                validator.Validate(this.ParentDevice, associatedDevice, associationType);
            }

            // The concrete association type is whatever the container has registered for
            // IDeviceAssociation.
            var association = IocManager.Instance.Resolve<IDeviceAssociation>();
            association.AssociationType = associationType;
            association.RelatedDevice = associatedDevice;
            this.Add(association);
        }
        #endregion
    }
}
