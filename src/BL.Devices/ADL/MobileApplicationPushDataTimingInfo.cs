/*
 * Decides whether a periodic push-data run may start, from a delay in minutes and caller-set
 * last-run and current UTC times, so both times must be assigned before CanRun.
 */
using System;
using System.Text;

using PostSharp.Patterns.Diagnostics;

using WeR.Infrastructure.Interfaces.Device;

namespace BL.Devices.ADL;

public class MobileApplicationPushDataTimingInfo : IMobileApplicationPushDataTimingInfo
{
    public MobileApplicationPushDataTimingInfo()
    {
        this.DelayToNextRunMinutes = 0;
    }

    [Log]
    public int DelayToNextRunMinutes { get; set; }

    [Log]
    public DateTime LastRunUtc { get; set; }

    [Log]
    public DateTime NowUtc { get; set; }

    [Log]
    public bool CanRun()
    {
        // A delay of zero or less always allows a run; with 15 and a last run at 10:00, a run is
        // allowed only once NowUtc is strictly after 10:15.
        return this.DelayToNextRunMinutes <= 0 ? true : this.LastRunUtc.AddMinutes(this.DelayToNextRunMinutes) < this.NowUtc;
    }

    [Log]
    public override String ToString()
    {
        StringBuilder sBuilder = new();
        sBuilder.AppendLine($"DelayToNextRunMinutes:{this.DelayToNextRunMinutes}");
        sBuilder.AppendLine($"LastRunUtc:{this.LastRunUtc}");
        sBuilder.AppendLine($"NowUtc:{this.NowUtc}");
        return sBuilder.ToString();
    }
}
