/*
 * Keeps each device state value in a property tagged with a state key attribute, and fills those
 * properties by reflection from stored text values. LoadValue looks for the property whose
 * attribute matches the key and builds the item through DeviceStateItemBase.Load. It then assigns
 * that item to the property. The constructor gives BatteryStatus a new item so it is set before
 * any load.
 */
using System;
using System.Linq;
using BL.Devices.ADL;
using WeR.Infrastructure.Interfaces.Device;

namespace BL.Devices.PanelState
{
    public class DeviceState:DeviceAdl, IDeviceState
    {
        public DeviceState()
        {
            //Init the default values 
            BatteryStatus = new DeviceStateItem<DeviceBatteryStatusEnum>();
        }

        [DeviceStateItemType(DeviceStateKeyEnum.BatteryStatus)]
        public DeviceStateItem<DeviceBatteryStatusEnum> BatteryStatus { get; set; }

        public void LoadValue(DeviceStateKeyEnum key, string value, DateTime updatedUtc)
        {
            var properties = this.GetType().GetProperties();
            foreach (var property in properties)
            {
                // Only an attribute whose Key equals the requested key counts, so properties
                // without the attribute are skipped.
                var attrb = property.GetCustomAttributes(true).OfType<DeviceStateItemTypeAttribute>().FirstOrDefault(attrb => attrb.Key == key);
                if (attrb == null)
                    continue; // Not State Item relevant

                var stateItem = DeviceStateItemBase.Load(attrb.Key, value, updatedUtc);
                // A null result moves the scan on to the remaining properties instead of
                // overwriting this one.
                if (stateItem == null)
                    continue; // Not state List item

                property.SetValue(this, stateItem);
                // The loop stops at the first successful assignment, and a key with no matching
                // property leaves the state unchanged.
                break;
            }
        }
    }
}
