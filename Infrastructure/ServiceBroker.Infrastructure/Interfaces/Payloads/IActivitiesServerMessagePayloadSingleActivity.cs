/*
 * Describes one device activity in an activities payload, as a set of settable numeric fields plus
 * a date.
 */
using System;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// One activity of a panel's device.
    /// </summary>
    public interface IActivitiesServerMessagePayloadSingleActivity
    {
        int Order { get; set; }
        int DeviceTypeId { get; set; }
        int PanelDeviceId { get; set; }
        int SigId { get; set; }
        double Temperature { get; set; }
        /// <summary>
        /// The date is nullable, so an activity may arrive without one.
        /// </summary>
        DateTime? ActivityDate { get; set; }
    }
}
