/*
 * A day story: per-device data, out-of-home records and the panel's current time.
 */
using System;
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Panel
{
    public interface IDayStoryResult
    {
        List<IDayStoryDeviceData> Devices { get; set; }
        List<IOutOfHomeRecord> OutOfHomeData { get; set; }
        DateTime CurrentPanelTime { get; set; }
    }
}
