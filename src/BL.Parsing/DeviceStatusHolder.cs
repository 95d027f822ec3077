/*
 * Holds a device's paired status as a serializable object. It stores an identifier, the last
 * keep-alive time and the battery state, each in a private backing field, and exposes them through
 * get/set properties for the IDevicePairedStatus contract.
 */
using System;
using WeR.Infrastructure.Interfaces.ServerEvent;
using LORRITOR.Bumblebee.Events.DevicePairedStatus;
using PostSharp.Patterns.Recording;
using WeR.Infrastructure.Enums.Adl;

namespace BL.Parsing
{
    [Serializable]
    [ExplicitlyRecordThis] [Recordable]
    public class DevicePairedStatus : IDevicePairedStatus
    {

        #region Private fields

        private string _deviceId;
        private DateTime _lastKeepAliveUtc;
        private BatteryStatusEnum _batteryStatus;

        #endregion

        #region implement public interfaces

        /// <summary>
        /// RecordIgnore excludes the identifier from PostSharp change recording, unlike the
        /// keep-alive time and battery state below.
        /// </summary>
        [RecordIgnore]
        public string DeviceId { get => _deviceId; set => _deviceId = value; }

        [Settable] public DateTime LastKeepAliveUtc { get => _lastKeepAliveUtc; set => _lastKeepAliveUtc = value; }

        [Settable] public BatteryStatusEnum BatteryStatus { get => _batteryStatus; set => _batteryStatus = value; }

        #endregion
    }
}
