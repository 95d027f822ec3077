/*
 * Defines two serializable server events for a paired device, a keep-alive and a battery status,
 * each of which turns itself into an alert message. Each override starts from the base alert,
 * looks up the device by key, resolves an event payload from the IoC container, tags it with an
 * EHCP event code and attaches it as the alert's specific event. The battery event also adds a
 * battery-status attribute and can tell whether a new status crosses the OK boundary.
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
    /// <summary>
    ///     Device Keep Alive event
    /// </summary>
    [Serializable]
    public class PairedDeviceKeepAliveServerEvent : ServerEventBase, IPairedDeviceKeepAliveServerEvent
    {
        public override ServerEventTypesEnum EventType
        {
            get { return ServerEventTypesEnum.PairedDeviceKeepAliveStatus; }
        }

        public override IAlertMsg GetAlertMessage()
        {
            var alert = base.GetAlertMessage();
            var device = GetDeviceByKey();
            var eventData = IocManager.Instance.Resolve<IEHCP_EPA_KEEP_ALIVE>();
            eventData.ehcpEvent = EHCP_EVENT.EPA_KEEP_ALIVE;
            eventData.LastKeepAliveUtc = LastKeepAliveUtc;
            alert.SpecificEvent = eventData;
            
            var deviceType = device.BaseDeviceType;

            // With no base type the alert keeps the device type set by the base class, and the
            // payload gets no device number.
            if(deviceType != null)
            {
                alert.DeviceType = device.BaseDeviceType.Value;
                eventData.deviceNumber = device.DeviceId;
            }
            return alert;
        }

        public DateTime LastKeepAliveUtc { get; set; }
    }

    /// <summary>
    ///     Device Battery Status event
    /// </summary>
    [Serializable]
    public class PairedDeviceBatteryStatusServerEvent : ServerEventBase, IPairedDeviceBatteryStatusServerEvent
    {
        public override ServerEventTypesEnum EventType
        {
            get { return ServerEventTypesEnum.PairedDeviceBatteryStatus; }
        }

        public BatteryStatusEnum BatteryStatus { get; set; }

        public override IAlertMsg GetAlertMessage()
        {
            var alert = base.GetAlertMessage();
            var device = GetDeviceByKey();
            var eventData = IocManager.Instance.Resolve<IEHCP_PAIRED_DEVICE_BATTERY_STATUS>();
            eventData.ehcpEvent = EHCP_EVENT.EPA_BATTERY;
            alert.SpecificEvent = eventData;
            var deviceType = device.BaseDeviceType;

            // The payload's battery status is set only here, so a device without a base type sends
            // a payload without it, though the attribute below still carries it.
            if (deviceType.HasValue)
            {
                alert.DeviceType = device.BaseDeviceType.Value;
                eventData.deviceNumber = device.DeviceId;
                eventData.BatteryStatus = BatteryStatus;
            }

            // The attributes are built in a separate collection and appended, so attributes
            // already on the base alert are kept.
            var batteryStatusAttrs = FillBatteryStatusAttributes();
            alert.AlertAttributes.AddRange(batteryStatusAttrs);

            return alert;
        }

        private IAlertAttributeCollection FillBatteryStatusAttributes()
        {
            IAlertAttributeCollection alertAttrs = IocManager.Instance.Resolve<IAlertAttributeCollection>();

            var batteryStatusAttributes = IocManager.Instance.Resolve<WeR.Infrastructure.Interfaces.Alerts.INotificationParameter>();
            batteryStatusAttributes.Key = WeR.Infrastructure.Enums.AlertAttributeTypeEnum.BatteryStatus;
            batteryStatusAttributes.Value = BatteryStatus.ToDbString();
            alertAttrs.AddOrUpdateAttribute(batteryStatusAttributes);
            return alertAttrs;
        }


        /// <summary>
        /// Only the OK versus not-OK category counts: "ok" against OK gives false, "ok" against any
        /// other status gives true, and two non-OK statuses give false. Parsing ignores case and
        /// throws on null or unknown names.
        /// </summary>
        public bool IsStateChanging(string enumToCompare)
        {
            return IsBatteryStatusOK((BatteryStatusEnum)Enum.Parse(typeof(BatteryStatusEnum), enumToCompare, true)) !=
                   IsBatteryStatusOK(BatteryStatus);
        }

        private static bool IsBatteryStatusOK(BatteryStatusEnum status)
        {
            return status == BatteryStatusEnum.OK;
        }
    }
}
