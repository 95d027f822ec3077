/*
 * Builds the alert message for a panic server event that may carry location details.
 * GetAlertMessage fills a resolved panic-alarm event with panic type, device id, zero radio
 * percentage and event number. It copies the device's base type when present, and appends the
 * location's attributes only when IsLocationExists is true.
 */
using System;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing
{
	/// <summary>
	/// PanicServerEvent
	/// </summary>
	[Serializable]
	public class PanicServerEvent: ServerEventBase, IPanicServerEvent
	{
		#region Private members

		IServerEventLocationDetails _location;

		bool _locationExists;

		#endregion

		#region Public properties

		public override ServerEventTypesEnum EventType => ServerEventTypesEnum.Panic;

		public IServerEventLocationDetails Location {
		    get => _location;

		    set => _location = value;
		}

		public bool IsLocationExists {
		    get => _locationExists;

		    set => _locationExists = value;
		}

		#endregion

		#region Ctor

		public PanicServerEvent()
		{
		}
		
		public PanicServerEvent(IServerEventLocationDetails location)
		{
			// A null location leaves IsLocationExists false, so GetAlertMessage skips the
			// attribute step.
			IsLocationExists = location != null;
			Location = location;
		}

		#endregion

		#region Public methods

		public IAlertMsg GetAlertMessage()
		{
			IAlertMsg msg = base.GetAlertMessage();
			IEHCP_PANIC_ALARM specificEvent = IocManager.Instance.Resolve<IEHCP_PANIC_ALARM>();

			IDeviceAdl device = GetDeviceByKey();

			specificEvent.alertPanicType = PanicType.Panic;

			specificEvent.deviceNumber = device.DeviceId;
			specificEvent.rssRadioPercentage = 0;
			specificEvent.ehcpEvent = EHCP_EVENT.EHCP_PANIC_ALARM;

			msg.SpecificEvent = specificEvent;

			if (device.BaseDeviceType != null)
				msg.DeviceType = (DEVICE_TYPE)device.BaseDeviceType;
			
			// Both properties have their own setters, so the flag must be true only while Location
			// is non-null.
			if (IsLocationExists)
			{
				var locationDetails = Location.GetAttributeCollection();
				msg.AlertAttributes.AddRange(locationDetails);
			}

			return msg;
		}

		#endregion
	}
}
