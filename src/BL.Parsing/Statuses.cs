/*
 * Holds a mobile application's status as a serializable object. It stores an application
 * identifier plus the Bluetooth and location service states, each in a private backing field, and
 * exposes them through get/set properties for the IMobileApplicationStatus contract.
 */
using System;
using WeR.Infrastructure.Interfaces.ServerEvent;
using LORRITOR.Bumblebee.Events.MobileApplicationStatus;
using PostSharp.Patterns.Recording;
using WeR.Infrastructure.Enums.Adl;

namespace BL.Parsing
{
    [Serializable]
    [ExplicitlyRecordThis] [Recordable]
    public class ApplicationStatus : IMobileApplicationStatus
    {
        #region Private fields

        private string _applicationId;
        private BluetoothStatusTypes _bluetoothStatus;
        private LocationStatusTypes _locationStatus;

        #endregion
        
        #region implement public interfaces

        /// <summary>
        /// RecordIgnore excludes the identifier from PostSharp change recording.
        /// </summary>
        [RecordIgnore] 
        public string ApplicationId { get => _applicationId; set => _applicationId = value; }
        /// <summary>
        /// Callers use the BleService and LocationServices names. Field-based serialization under
        /// Serializable sees _bluetoothStatus and _locationStatus instead.
        /// </summary>
        [Settable] public BluetoothStatusTypes BleService { get => _bluetoothStatus; set => _bluetoothStatus = value; }
        [Settable] public LocationStatusTypes LocationServices { get => _locationStatus; set => _locationStatus = value; }

        #endregion
    }
}
