// Types of BL.Devices that nothing but a CoreIocInstaller registration names.
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.TimeZone;

namespace BL.Devices
{
    /// <summary>
    /// Empty, as are the other index container and item classes here; each only gives its interface
    /// a concrete type.
    /// </summary>
    public class ActivityIndexContainer : IActivityIndexContainer
    {
    }

    public class ActivityIndexItem : IActivityIndexItem
    {
    }

    public class ActivityStatusDeviceDetails : IActivityStatusDeviceDetails
    {
    }

    public class AllowedActionsValidatorHandler : IAllowedActionsValidatorHandler
    {
    }

    public class BatchesFilter : IBatchesFilter
    {
    }

    /// <summary>
    /// Per-device slice of a day story; the two lists start null and hold only what the caller
    /// assigns.
    /// </summary>
    public class DayStoryDeviceData : IDayStoryDeviceData
    {
        public int DeviceId { get; set; }
        public WeR.Infrastructure.Enums.ActvtTypes ActivityType { get; set; }
        public AdlHardwareDeviceTypeEnum HardwareDeviceType { get; set; }
        /// <summary>
        /// Null until assigned, so a missing list differs from an empty one.
        /// </summary>
        public List<IPanelPoSABaseDataAdl> PoSAData { get; set; }
        public List<IRawActivityRecord> ActivityData { get; set; }
    }

    /// <summary>
    /// Groups per-device data with out-of-home records; CurrentPanelTime is DateTime.MinValue when
    /// never set.
    /// </summary>
    public class DayStoryResult : IDayStoryResult
    {
        public List<IDayStoryDeviceData> Devices { get; set; }
        public List<IOutOfHomeRecord> OutOfHomeData { get; set; }
        public DateTime CurrentPanelTime { get; set; }
    }

    public class DbEndPointPersistor : IEndPointPersistor
    {
    }

    public class DefaultSecurityZone : IDefaultSecurityZone
    {
    }

    public class DeviceActivityIndexItem : IDeviceActivityIndexItem
    {
    }

    public class DeviceIndexContainer : IDeviceIndexContainer
    {
    }

    public class DeviceIndexItem : IDeviceIndexItem
    {
    }

    public class DeviceNotifiedState : IDeviceNotifiedState
    {
    }

    public class EHCP_DEVICE_DETECTION_TEST_RESULT : IEHCP_DEVICE_DETECTION_TEST_RESULT
    {
    }

    /// <summary>
    /// The class name differs from its interface ILanguage, so a search for a Language class will
    /// not find it.
    /// </summary>
    public class LanguageType : ILanguage
    {
    }

    /// <summary>
    /// One activity entry for a device; Started and ActivitySignalId are nullable, so a record may
    /// carry neither a start time nor a signal.
    /// </summary>
    public class RawActivityRecord : IRawActivityRecord
    {
        public int DeviceId { get; set; }
        public WeR.Infrastructure.Enums.ActvtTypes ActivityType { get; set; }
        public string DeviceLabel { get; set; }
        public DateTime? Started { get; set; }
        public int? ActivitySignalId { get; set; }
    }
}
