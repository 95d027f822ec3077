/*
 * Builds the display label for the device named in an alert. Device number 0 means the panel
 * itself: rules alerts carrying an ActivityGroupId get a localized activity-type name, and other
 * events get a localized panel label, each with a fixed fallback. Any other device is labelled
 * from the device row matched by DeviceIdentifier, from the panel's default label, or from the
 * panel's device details, and the result is trimmed.
 */
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Resources;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Enums.Resources;

namespace BL.Devices
{
    public class DeviceLabelManager : IDeviceLabelManager
    {
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        private readonly IResourceLocalizedDataAccess _resourceLocalizedDataAccess;

        public DeviceLabelManager(IDevicesDataManagerAdl devicesDataManagerAdl, IPanelsDataManagerAdl panelsDataManagerAdl, IResourceLocalizedDataAccess resourceLocalizedDataAccess)
        {
            _devicesDataManagerAdl = devicesDataManagerAdl;
            _panelsDataManagerAdl = panelsDataManagerAdl;
            _resourceLocalizedDataAccess = resourceLocalizedDataAccess;
        }

        public string GetDeviceLabel(IAlertMsg alertMsg, int cpId)
        {
            var label = string.Empty;

            // get control panel label
            if (alertMsg.SpecificEvent.deviceNumber == 0)
            {
                // The check uses reflection on the event's runtime type, so any event type
                // exposing an ActivityGroupId property takes this branch; the cast below then
                // needs it to implement IEHCP_EVENT_RULES_ALERT, or it throws
                // InvalidCastException.
                if (HasProperty(alertMsg, "ActivityGroupId"))
                {
                    var rulesAlert = (IEHCP_EVENT_RULES_ALERT)alertMsg.SpecificEvent;

                    // Looks up the panel's localized text keyed by the converted activity type's
                    // name; when none exists, the raw ActivityType name is returned.
                    var localizedResource = _resourceLocalizedDataAccess.GetLocalizedResourcesByPanelId(cpId, ResourceLocalizedEntityTypesEnum.LocalizedParamItems, rulesAlert.ActivityType.ToActvtTypes().ToString()).FirstOrDefault();
                    if (localizedResource != null)
                    {
                        return localizedResource.Value;
                    }
                    return rulesAlert.ActivityType.ToString();
                }
                else
                {
                    var localizedLabel = _resourceLocalizedDataAccess.GetLocalizedResourcesByPanelId(cpId, ResourceLocalizedEntityTypesEnum.LocalizedParamItems, "ControlPanelLabel").FirstOrDefault();
                    if (localizedLabel != null)
                    {
                        return localizedLabel.Value;
                    }
                    return "Control Panel";
                }
            }
            else if (!string.IsNullOrWhiteSpace(alertMsg.SpecificEvent.DeviceIdentifier))
            {
                // An identifier takes precedence over the device number; if no device row matches
                // it for this panel, the panel's default label for the device number is used
                // instead.
                var device = _devicesDataManagerAdl.GetDeviceByRowId(alertMsg.SpecificEvent.DeviceIdentifier, cpId);
                if (device != null)
                {
                    label = device.Label;
                }
                else
                {
                    label = _panelsDataManagerAdl.GetDeviceLabelDefault(alertMsg.SpecificEvent.deviceNumber);
                }
            }
            else
            {
                // With no identifier and a non-zero device number, details are looked up by panel,
                // device number and device family; if none exist, the empty string is returned.
                var deviceFamily = alertMsg.DeviceType.GetDeviceFamily();
                var deviceDetails = _panelsDataManagerAdl.GetDeviceDetails(cpId, alertMsg.SpecificEvent.deviceNumber, (int)deviceFamily);
                if (deviceDetails != null)
                {
                    label = deviceDetails.DeviceLabel;
                }
            }

            // Only the device branches reach this trim; the panel branches return their values
            // untrimmed.
            return label.Trim();
        }

        private bool HasProperty(IAlertMsg alertMsg, string propertyName)
        {
            return alertMsg.SpecificEvent.GetType().GetProperty(propertyName) != null;
        }
    }
}
