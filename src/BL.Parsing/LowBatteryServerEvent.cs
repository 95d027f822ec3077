/*
 * Builds the alert message for a low-battery server event: the base class supplies the message, a
 * resolved low-battery specific event gets the device id of the device returned by GetDeviceByKey,
 * and the message is tagged with the LowBattery event type and event number.
 */
using System;
using BL.Parsing;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
	/// <summary>
	/// LowBatteryServerEvent
	/// </summary>
	[Serializable]
	public class LowBatteryServerEvent : ServerEventBase, ILowBatteryServerEvent
	{
		#region Public properties

		public override ServerEventTypesEnum EventType => ServerEventTypesEnum.LowBattery;

		#endregion

        #region Ctor

        public LowBatteryServerEvent() 
        { 
        }

        #endregion

        #region Public methods

        public IAlertMsg GetAlertMessage()
		{
			IAlertMsg msg = base.GetAlertMessage();

			// declare for message use
			IEHCP_EVENT_LOW_BATTERY specificEvent = IocManager.Instance.Resolve<IEHCP_EVENT_LOW_BATTERY>();


			// The device is used without a null check, so GetDeviceByKey must find it for the
			// message to be built.
			IDeviceAdl device = GetDeviceByKey();

			specificEvent.deviceNumber = device.DeviceId;

			// Setting event type
			msg.SpecificEvent = specificEvent;
			msg.EventType = EVENT_TYPE.LowBattery;

			// Setting the event number
			msg.SpecificEvent.ehcpEvent = EHCP_EVENT.EHCP_EVENT_LOW_BATTERY;

			return msg;
		}

		#endregion
	}
}
