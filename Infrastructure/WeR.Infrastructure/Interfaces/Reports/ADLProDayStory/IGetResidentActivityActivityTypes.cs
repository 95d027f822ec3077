/*
 * One activity type's entry in resident-activity output: the type's name as a string, its device
 * activities and its point detections.
 */
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IGetResidentActivityActivityTypes
    {
        string ActivityType { get; set; }
        List<IGetResidentActivityDeviceActivity> Activities { get; set; }
        List<IGetResidentActivityDeviceDetection> Detections { get; set; }
    }
}
