/*
 * Per-device report settings: ISpan, a minimal duration and two volume thresholds that may be
 * null.
 */
namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IActivityDeviceLogicConfiguration
    {
        int DeviceId { get; set; }
        double ISpan { get; set; }
        int MinimalDuration { get; set; }
        int? LowHeurisitcVolume { get; set; }
        int? MidHeurisitcVolume { get; set; }
    }
}
