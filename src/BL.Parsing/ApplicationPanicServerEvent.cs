/*
 * Builds the alert for an application panic event by starting from the base alert message and
 * attaching a panic-specific payload. The optional device type and location attributes are added
 * to it. The location constructor sets the location flag that GetAlertMessage later checks before
 * reading Location.
 */
using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
    /// <summary>
    /// ApplicationPanicServer Event
    /// </summary>
    [Serializable]
    public class ApplicationPanicServerEvent : ServerEventBase, IApplicationPanicServerEvent
    {
        public override ServerEventTypesEnum EventType => ServerEventTypesEnum.ApplicationPanic;

        private int _deviceRoomId;
        public int DeviceRoomId { get { return _deviceRoomId; } set { _deviceRoomId = value; } }

        private DEVICE_TYPE? _deviceType;
        public DEVICE_TYPE? BaseDeviceType { get { return _deviceType; } set { _deviceType = value; } }

        private IServerEventLocationDetails _location;
        public IServerEventLocationDetails Location { get { return _location; } set { _location = value; } }

        private bool _isLocationExists;
        public bool IsLocationExists { get { return _isLocationExists; } set { _isLocationExists = value; } }

        public ApplicationPanicServerEvent()
        {
        }

        public ApplicationPanicServerEvent(IServerEventLocationDetails location)
        {
            // The flag is derived here so GetAlertMessage can skip the location when none was
            // given; the parameterless constructor leaves it false.
            IsLocationExists = (location != null);
            Location = location;
        }

        public IAlertMsg GetAlertMessage()
        {
            var messageAlert = base.GetAlertMessage();

            // The panic payload comes from the IoC container and carries the room number as
            // deviceNumber plus the device id.
            IEHCP_APPLICATION_PANIC ApplicationPanic = IocManager.Instance.Resolve<IEHCP_APPLICATION_PANIC>();
            ApplicationPanic.deviceNumber = this.DeviceRoomId;
            ApplicationPanic.DeviceIdentifier = this.DeviceId;

            ApplicationPanic.ehcpEvent = EHCP_EVENT.ApplicationPanic;

            // Device type is overwritten only when set; otherwise the base message's value stays.
            if (BaseDeviceType.HasValue)
            {
                messageAlert.DeviceType = BaseDeviceType.Value;
            }
            messageAlert.SpecificEvent = ApplicationPanic;

            // Relies on Location being non-null whenever the flag is true; its attributes are
            // appended after the base ones.
            if (IsLocationExists)
            {
                var attributesLocation = Location.GetAttributeCollection();
                messageAlert.AlertAttributes.AddRange(attributesLocation);
            }
            return messageAlert;
        }
    }
}
