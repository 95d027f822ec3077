// Types of BL.PanelDetections.Alert that nothing but a CoreIocInstaller registration names.
using System;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelCommandSending;

namespace BL.PanelDetections.Alert
{
    public class ActivityProcessPanelListBulkGroup : IActivityProcessPanelListBulkGroup
    {
    }

    public class AlertCloseReason : IAlertCloseReason
    {
    }

    public class AlertPanelDetails : IAlertPanelDetails
    {
    }

    public class BasePanelBatchSearchResult : IBasePanelBatchSearchResult
    {
    }

    public class FreePanelInfo : IFreePanelInfo
    {
    }

    public class PanelBatchFileDataAttribute : IPanelBatchFileDataAttribute
    {
    }

    /// <summary>
    /// Each of the three batch file data types pairs a settable BatchId with a fixed command type,
    /// so the class alone decides which PanelBatchFileCommandType it reports.
    /// </summary>
    public class PanelBatchFileDataCommand : IBasePanelBatchFileData, IPanelBatchFileDataCommand
    {
        public Guid BatchId { get; set; }
        /// <summary>
        /// Computed rather than stored: it is Command for every instance and cannot be set.
        /// </summary>
        public PanelBatchFileCommandTypeEnum PanelBatchFileCommandType => PanelBatchFileCommandTypeEnum.Command;
    }

    public class PanelBatchFileDataConfigurationFile : IBasePanelBatchFileData, IPanelBatchFileDataConfigurationFile
    {
        public Guid BatchId { get; set; }
        /// <summary>
        /// Fixed to ConfigurationFile for every instance of this class.
        /// </summary>
        public PanelBatchFileCommandTypeEnum PanelBatchFileCommandType => PanelBatchFileCommandTypeEnum.ConfigurationFile;
    }

    public class PanelBatchFileDataRsu : IBasePanelBatchFileData, IPanelBatchFileDataRsu
    {
        public Guid BatchId { get; set; }
        /// <summary>
        /// Fixed to Rsu for every instance of this class.
        /// </summary>
        public PanelBatchFileCommandTypeEnum PanelBatchFileCommandType => PanelBatchFileCommandTypeEnum.Rsu;
    }

    public class PanelCommandCalculatedArgumentHandlerTimeZoneCode : IPanelCommandCalculatedArgumentHandler
    {
    }

    public class PanelDefaultInstallationData : IPanelDefaultInstallationData
    {
        /// <summary>
        /// Written fully qualified because this file has no using directive for
        /// WeR.Infrastructure.Enums.
        /// </summary>
        public WeR.Infrastructure.Enums.ActvtTypes ActivityType { get; set; }
        public string Label { get; set; }
    }

    public class PanelListBulkGroup : IPanelListBulkGroup
    {
    }

    public class PanelNotifiedState : IPanelNotifiedState
    {
        public int PanelId { get; set; }
        /// <summary>
        /// Nullable, so a panel can be held with no offline time at all.
        /// </summary>
        public DateTime? OfflineStateUtcTime { get; set; }
    }

    /// <summary>
    /// Started is a non-nullable DateTime and defaults to DateTime.MinValue if never set, while
    /// Ended defaults to null until it is set.
    /// </summary>
    public class PanelOutOfHomeRecord : IOutOfHomeRecord
    {
        public DateTime Started { get; set; }
        public DateTime? Ended { get; set; }
    }
}
