/*
 * Low-battery event class that takes all its behaviour from the root-qualified base event message.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Devices
{
    public class EHCP_PAIRED_DEVICE_LOW_BATTERY : global::BL.Settings.Adl.Alerts.CloseEvents.EHCP_EVENT_MESSAGE, IEHCP_PAIRED_DEVICE_LOW_BATTERY
    {
    }
}
