/*
 * One resident's monitoring row as it is read. It holds user and panel ids, the resident's name
 * and code, and the last location and its time. It also holds the service package, the panel's
 * device type and device count, support and installed-sensor flags, and one flag per alert kind.
 */
using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Entites.Monitoring
{
    /// <summary>
    /// A resident's row of the monitoring list as the database gives it.
    /// </summary>
    public class MonitoringResidentDTO
    {
        public int UserId { get; set; }
        public int PanelId { get; set; }
        public string GeneralId { get; set; }
        public string FirstName { get; set; }
        public string ResidentCode { get; set; }
        public string LastLocation { get; set; }
        /// <summary>
        /// This is nullable, so a row without a location time holds null rather than a default
        /// date.
        /// </summary>
        public DateTime? LocationTime { get; set; }
        public PanelServicePackages PanelServicePackage { get; set; }
        public string ServicePackageCode { get; set; }
        public bool EnableActiveService { get; set; }
        public PanelDeviceTypes DeviceType { get; set; }
        public int PanelDevicesCount { get; set; }
        /// <summary>
        /// These are kept as text. The MonitoringResidentData constructor does not read them, nor
        /// UserId, PanelId, the device count, the support flags or the alert flags.
        /// </summary>
        public string OpenAlertsData { get; set; }
        public string MovementLevelData { get; set; }
        public bool AnalyticSupported { get; set; }
        public bool ExpressSupported { get; set; }
        public bool isWaterLeakageInstalled { get; set; }
        public bool isSmokeDetectorInstalled { get; set; }
        public bool isGasAlarmInstalled { get; set; }
        /// <summary>
        /// These alert flags mix bGet and Get names. Each is a plain bool with no unset state,
        /// unlike the nullable flags of AlertPreferencesSettings.
        /// </summary>
        public bool bGetPanic { get; set; }
        public bool bGetDoor { get; set; }
        public bool bGetNtAtHm { get; set; }
        public bool bGetTech { get; set; }
        public bool GetExtremeTemperature { get; set; }
        public bool GetLowActivityAlert { get; set; }
        public bool bGetFall { get; set; }
        public bool GetPresenceAlert { get; set; }
        public bool GetUnexpectedEntryExit { get; set; }
        public bool bGetSmoke { get; set; }
        public bool GetGasAlert { get; set; }
        public bool bGetWtLkge { get; set; }
        public bool bGetActvt { get; set; }
        public bool GetExcessiveActivityAlert { get; set; }
    }
}
