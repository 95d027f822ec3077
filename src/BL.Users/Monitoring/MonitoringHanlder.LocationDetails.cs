/*
 * Holds the monitoring handler's nested data types: an alert's sender id, a location with
 * longitude, latitude and optional horizontal accuracy, and a system status with its enum value
 * and identifier, each exposed through properties over private fields.
 */
using System;
using WeR.Infrastructure.Interfaces.Monitoring;

namespace BL.Users.Monitoring;

public partial class MonitoringHanlder : IMonitoringHanlder
{
    private partial class Alert
    {
        public string SenderId { get => this.senderId; set => this.senderId = value; }
    }

    private class LocationDetails
    {
        /// <summary>
        /// Longitude and latitude are plain floats, so a location never assigned reads as 0, 0.
        /// </summary>
        public float Longitude { get => this.longitude; set => this.longitude = value; }

        public float Latitude { get => this.latitude; set => this.latitude = value; }

        /// <summary>
        /// Nullable, so a missing accuracy stays null instead of reading as 0.
        /// </summary>
        public float? HorizontalAccuracy { get => this.horizontalAccuracy; set => this.horizontalAccuracy = value; }

        private float longitude;
        private float latitude;
        private float? horizontalAccuracy;
    }

    private partial class SystemStatus : IComparable<SystemStatus>
    {
        /// <summary>
        /// Until assigned, systemStatus holds the enum's zero value.
        /// </summary>
        public WeR.Infrastructure.Enums.SystemStatusEnum eSysStstus { get => this.systemStatus; set => this.systemStatus = value; }

        public int CpIdentifier { get => this.cpId; set => this.cpId = value; }

        private WeR.Infrastructure.Enums.SystemStatusEnum systemStatus;
        private int cpId;
        private int activeSessions;
        private string description;
        private int sequence;
        private WeR.Infrastructure.Enums.StatusSeveritiesEnum severity;
        private int alertCount;
        private MonitoringHanlder.Alert alert2;
    }
}
