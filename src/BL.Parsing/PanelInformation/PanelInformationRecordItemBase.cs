/*
 * Filters parsed panel attribute pairs against an allowed list for each record kind and copies
 * them into the device's attribute collection. Every kind starts with the same status flags, and
 * subclasses append their own keys. The list is built lazily under a lock and cached.
 * FillAttributes does nothing when Device is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Infrastructure.Ioc;
using LORRITOR.Bumblebee.Events.Parsing.Items;
using WeR.Infrastructure.Interfaces.Device;

namespace BL.Parsing.PanelInformation {
    public abstract class PanelInformationRecordItemBase : IPanelInformationRecordItem {
        private IDeviceAdl _device;
        public IDeviceAdl Device {
            get { return _device; }
            set { _device = value; }
        }
        public abstract PanelInformationRecordRecordTypeEnum ItemType { get; }

        private List<PanelInformationRecordAttributeTypeEnum> _allowedAttributes;

        protected List<PanelInformationRecordAttributeTypeEnum> AllowedAttributes {
            get {
                // Locking the instance lets concurrent first reads build and cache the list only
                // once.
                lock (this) {
                    if (_allowedAttributes == null) {
                        _allowedAttributes = new List<PanelInformationRecordAttributeTypeEnum> {
                            PanelInformationRecordAttributeTypeEnum.StatusFlags00,
                        PanelInformationRecordAttributeTypeEnum.StatusFlags01, PanelInformationRecordAttributeTypeEnum.StatusFlags02,
                        PanelInformationRecordAttributeTypeEnum.StatusFlags30, PanelInformationRecordAttributeTypeEnum.StatusFlags03, PanelInformationRecordAttributeTypeEnum.Status06StatusType,
                        PanelInformationRecordAttributeTypeEnum.StatusFlags08
                        };
                        // This runs after the field is assigned, so the subclass appends to the
                        // list that is cached.
                        FillAllowedAttributesList(_allowedAttributes);
                    }
                    return _allowedAttributes;
                }
            }
        }

        protected abstract void FillAllowedAttributesList(List<PanelInformationRecordAttributeTypeEnum> list);

        public void FillAttributes(List<KeyValuePair<PanelInformationRecordAttributeTypeEnum, string>> attributes) {
            if (Device != null) {
                if (Device.DeviceAttributes == null) {
                    // A device with no collection gets an empty one resolved from the container
                    // before filtering.
                    Device.DeviceAttributes = IocManager.Instance.Resolve<IPanelInformationRecordAttributeCollection>();
                }
                IPanelInformationRecordAttributeCollection attrCollection = Device.DeviceAttributes;
                // For example, input keys StatusFlags00 and ActivitySensorText on a kind that
                // allows only StatusFlags00 keep just StatusFlags00.
                List<KeyValuePair<PanelInformationRecordAttributeTypeEnum, string>> filteredAttributes = attributes.Where(o => AllowedAttributes.Contains(o.Key)).ToList();
                // ToList snapshots the keys to remove so the collection is not changed while it is
                // being enumerated. This leaves the device with only the keys from this input.
                foreach(KeyValuePair<PanelInformationRecordAttributeTypeEnum, string> x in attrCollection.Where(o => !filteredAttributes.Select(o=>o.Key).Contains(o.Key)).ToList()) {
                    attrCollection.Remove(x);
                }
                foreach (var attribute in filteredAttributes) {
                    // If the input repeats a key, the indexer overwrites the value, so the last
                    // value wins.
                    if (!attrCollection.ContainsKey(attribute.Key)) {
                        attrCollection.Add(attribute.Key, string.Empty);
                    }
                    attrCollection[attribute.Key] = attribute.Value;
                }
            }
        }
    }
}
