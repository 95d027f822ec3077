/*
 * A resident's monitoring row built from a MonitoringResidentDTO. The constructor copies nine
 * identity, location, package and device-type values. The movement level and the alert fields
 * start at their defaults until a caller assigns them.
 */
using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Entites.Monitoring
{
    /// <summary>
    /// A resident's row of the monitoring list.
    /// </summary>
    public class MonitoringResidentData
    {
        /// <summary>
        /// A null row throws NullReferenceException, because the constructor reads its members
        /// without a check.
        /// </summary>
        public MonitoringResidentData(MonitoringResidentDTO row)
        {
            GeneralId = row.GeneralId;
            FirstName = row.FirstName;
            ResidentCode = row.ResidentCode;
            LastLocation = row.LastLocation;
            LocationTime = row.LocationTime;
            PanelServicePackage = row.PanelServicePackage;
            ServicePackageCode = row.ServicePackageCode;
            EnableActiveService = row.EnableActiveService;
            DeviceType = row.DeviceType;
        }

        public string GeneralId { get; set; }
        public string FirstName { get; set; }
        public string ResidentCode { get; set; }
        public string LastLocation { get; set; }
        public DateTime? LocationTime { get; set; }
        public PanelServicePackages PanelServicePackage { get; set; }
        public string ServicePackageCode { get; set; }
        public bool EnableActiveService { get; set; }
        public PanelDeviceTypes DeviceType { get; set; }
        /// <summary>
        /// The constructor never sets MovementLevel, the alert fields or IsAlretExists, so they
        /// stay 0, false, null or the enum's zero value until assigned.
        /// </summary>
        public float MovementLevel { get; set; }
        public AlertStates AlertStateType { get; set; }
        public int AlertSessionId { get; set; }
        public StatusSeveritiesEnum AlertSeverity { get; set; }
        public SystemStatusEnum AlarmStatusType { get; set; }
        public int AlertNumber { get; set; }
        public bool IsAlretExists { get; set; }
        public DateTime? AlertStatusDateTime { get; set; }
    }
}
