/*
 * One device's activity span, with its start, end and label and whether it passed a threshold.
 */
using System;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IGetResidentActivityDeviceActivity
    {
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        string DeviceLabel { get; set; }
        bool PassThreshold { get; set; }
    }
}
