/*
 * Represents a server event for a failed mobile phone number provisioning and builds its alert
 * message. GetAlertMessage takes the base alert and attaches a payload resolved from the IoC
 * container. When DeviceId is set, it fills the device type and number from the device found by
 * key. Last, it copies NewPhoneNumber into the payload.
 */
using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
    [Serializable]
    /// <summary>
    /// Define Mobile Phone Number Provisioning Fail Server Event
    /// </summary>
    public class MobilePhoneNumberProvisioningFailServerEvent : ServerEventBase, IMobilePhoneNumberProvisioningFail
    {
        /// <summary>
        /// NewPhoneNumber element
        /// </summary>
        private string _newPhoneNumber;
        /// <inheritdoc />
        public override ServerEventTypesEnum EventType
        {
            get
            {
                return ServerEventTypesEnum.MobilePhoneNumberProvisioningFail;
            }
        }

        /// <summary>
        /// Get/Set NewPhoneNumber element
        /// </summary>
        public string NewPhoneNumber
        {
            get { return _newPhoneNumber; }
            set { _newPhoneNumber = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MobilePhoneNumberProvisioningFailServerEvent()
        {
            // Starts non-null, so the value copied into the payload is null only if a caller sets
            // null.
            NewPhoneNumber = string.Empty;
        }

        /// <summary>
        /// Get Alert Msg
        /// </summary>
        public new IAlertMsg GetAlertMessage()
        {
            IAlertMsg alertMsg = base.GetAlertMessage();
            IEHCP_Mobile_Phone_Number_Provisioning_Fail ehcp = IocManager.Instance.Resolve<IEHCP_Mobile_Phone_Number_Provisioning_Fail>();
            ehcp.ehcpEvent = EHCP_EVENT.Mobile_Phone_Number_Provisioning_Fail;
            // The payload is attached before it is filled; later assignments still reach the
            // message because the same object is referenced.
            alertMsg.SpecificEvent = ehcp;
            // Without a DeviceId no lookup happens, and the message's DeviceType and the payload's
            // deviceNumber stay as they were.
            if (DeviceId != null)
            {
                IDeviceAdl device = GetDeviceByKey();
                // BaseDeviceType is cast to DEVICE_TYPE, so it must be non-null; if the device or
                // its type is missing, neither field is set.
                if (device != null && device.BaseDeviceType != null)
                {
                    alertMsg.DeviceType = (DEVICE_TYPE)device.BaseDeviceType;
                    ehcp.deviceNumber = device.DeviceId;
                }
            }
            ehcp.NewPhoneNumber = NewPhoneNumber;
            return alertMsg;
        }
    }
}
