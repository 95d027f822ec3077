/*
 * Maps a paired device's low-battery event to an alert in the same steps as the other
 * paired-device events: base alert, event message from the IoC container, device number and type
 * from the keyed device, then the event code.
 */
using System;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing;

[Serializable]
public class PairedDeviceLowBatteryServerEvent : ServerEventBase, IPairedDeviceLowBatteryServerEvent, IServerEvent
{
  public override ServerEventTypesEnum EventType => ServerEventTypesEnum.PairedDeviceLowBattery;

  public IAlertMsg GetAlertMessage()
  {
    IAlertMsg alertMessage = base.GetAlertMessage();
    IEHCP_PAIRED_DEVICE_LOW_BATTERY eventMessage = IocManager.Instance.Resolve<IEHCP_PAIRED_DEVICE_LOW_BATTERY>();
    // The device is looked up through the event's key, and its DeviceId becomes the message's
    // deviceNumber.
    IDeviceAdl device = this.GetDeviceByKey();
    eventMessage.deviceNumber = device.DeviceId;
    Nullable<WeR.Infrastructure.Enums.AdlEventModel.DEVICE_TYPE> deviceType = device.BaseDeviceType;
    if (deviceType.HasValue)
    {
      alertMessage.DeviceType = deviceType.Value;
    }
    eventMessage.ehcpEvent = WeR.Infrastructure.Enums.AdlEventModel.EHCP_EVENT.PAIRED_DEVICE_LOW_BATTERY;
    alertMessage.SpecificEvent = eventMessage;
    return alertMessage;
  }
}
