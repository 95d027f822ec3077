/*
 * One device detection at a single moment, with its detection type and device label.
 */
using System;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IGetResidentActivityDeviceDetection
    {
        DateTime Time { get; set; }
        ResidentActivityDeviceDetectionType Type { get; set; }
        string DeviceLabel { get; set; }
    }
}
