/*
 * Describes a server event that reports a mobile device's location-services status and turns it
 * into an alert. GetAlertMessage starts from the base alert, copies DeviceId into
 * MobileDeviceIdentifier, attaches a specific event resolved from the IoC container that carries
 * the status, and then appends two attributes: the status's database string and whether it counts
 * as enabled. IsStateChanging compares the current status with a status given by name, and it
 * looks only at whether each one counts as enabled.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Infrastructure.Ioc;
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Enums.Adl;

namespace BL.Parsing
{
    [Serializable]
    public class MobileApplicationLocationStatusServerEvent : ServerEventBase, IMobileApplicationLocationStatusServerEvent
    {
        /// <summary>
        /// Backing field for MobileDeviceIdentifier. GetAlertMessage overwrites it with the base
        /// DeviceId on every call.
        /// </summary>
        string deviceId;
        public override ServerEventTypesEnum EventType
        {
            get
            {
                return ServerEventTypesEnum.MobileApplicationLocationStatus;
            }
        }

        public string MobileDeviceIdentifier
        {
            get
            {
                return deviceId;
            }
            set
            {
                deviceId = value;
            }
        }
        private LocationStatusTypes locationsServicesStatus;
        public LocationStatusTypes LocationsServicesStatus
        {
            get
            {
                return locationsServicesStatus;
            }
            set
            {
                locationsServicesStatus = value;
            }
        }

        public IAlertMsg GetAlertMessage()
        {
            IAlertMsg alert = base.GetAlertMessage();
            // This sets a value on the event itself as a side effect of building the alert.
            MobileDeviceIdentifier = DeviceId;


            // A new instance is resolved on each call, and its event kind is always
            // CLIENT_DEVICE_LOCATION_SERVICES.
            var eHCP_MOBILE_APPLICATION_LOCATION_SERVICES = IocManager.Instance.Resolve<IEHCP_MOBILE_APPLICATION_LOCATION_SERVICES>();
            eHCP_MOBILE_APPLICATION_LOCATION_SERVICES.ehcpEvent = EHCP_EVENT.CLIENT_DEVICE_LOCATION_SERVICES;
            eHCP_MOBILE_APPLICATION_LOCATION_SERVICES.LocationsServicesStatus = LocationsServicesStatus;
            alert.SpecificEvent = eHCP_MOBILE_APPLICATION_LOCATION_SERVICES;

            var alertAttribues = FillMobileApplicationLocationServicesAttriubutes();
            // The new attributes are appended after any attributes that the base alert already
            // holds.
            alert.AlertAttributes.AddRange(alertAttribues);

            return alert;
        }


        /// <summary>
        /// Builds a fresh collection with two attributes that have different keys, so neither
        /// update replaces the other.
        /// </summary>
        private IAlertAttributeCollection FillMobileApplicationLocationServicesAttriubutes()
        {
            var attributeCollection = IocManager.Instance.Resolve<IAlertAttributeCollection>();

            var notificationParameterStatus = IocManager.Instance.Resolve<INotificationParameter>();
            notificationParameterStatus.Key = AlertAttributeTypeEnum.LocationsServicesStatus;
            notificationParameterStatus.Value = LocationsServicesStatus.ToDbString();
            attributeCollection.AddOrUpdateAttribute(notificationParameterStatus);

            var notificationParameterIsEnable = IocManager.Instance.Resolve<INotificationParameter>();
            notificationParameterIsEnable.Key = AlertAttributeTypeEnum.IsEnable;
            // bool.ToString yields "True" or "False".
            notificationParameterIsEnable.Value = IsLocationsServicesEnable(LocationsServicesStatus).ToString();
            attributeCollection.AddOrUpdateAttribute(notificationParameterIsEnable);

            return attributeCollection;
        }

        /// <summary>
        /// IsStateChanging 
        /// is called to check if the current event state is different the the [enumToCompare] state
        /// </summary>
        public bool IsStateChanging(string enumToCompare)
        {
            try
            {
                // The parse ignores case. A null, empty or unknown name throws, and the catch then
                // returns false.
                var locationServicesStatus = (LocationStatusTypes)Enum.Parse(typeof(LocationStatusTypes), enumToCompare, true);

                // NONE on either side never counts as a change.
                if (LocationsServicesStatus == LocationStatusTypes.NONE || locationServicesStatus == LocationStatusTypes.NONE)
                {
                    return false;
                }
                else
                {
                    // Only a crossing between enabled and disabled counts. For example, a current
                    // status of PERMISSION_ALLOWED against any other non-NONE name returns true,
                    // while two different non-allowed statuses return false.
                    return IsLocationsServicesEnable(locationServicesStatus) != IsLocationsServicesEnable(LocationsServicesStatus);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsLocationsServicesEnable(LocationStatusTypes status)
        {
            return status == LocationStatusTypes.PERMISSION_ALLOWED;
        }
    }
}
