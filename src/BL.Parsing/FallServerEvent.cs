/*
 * Builds the alert message for a fall server event that may carry location details. The location
 * constructor sets IsLocationExists from whether the given location is non-null. GetAlertMessage
 * reads that flag to decide whether to append the location's attributes to the alert. The
 * parameterless constructor leaves the flag false and Location null.
 */
using System;
using PostSharp.Patterns.Aspects;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;

namespace BL.Parsing;

[Serializable]
[MethodAspects.WeRInfrastructureAspect]
public class FallServerEvent : ServerEventBase, IFallServerEvent
{
    public override ServerEventTypesEnum EventType => ServerEventTypesEnum.Fall;
    private bool _isLocationExists;
    public bool IsLocationExists
    {
        get => _isLocationExists;
        set => _isLocationExists = value;
    }

    private IServerEventLocationDetails _location;
    public IServerEventLocationDetails Location
    {
        get => _location;
        set => _location = value;
    }

    public FallServerEvent()
    {
    }

    public FallServerEvent(IServerEventLocationDetails location)
    {
        IsLocationExists = location != null;
        Location = location;
    }


    public IAlertMsg GetAlertMessage()
    {
        IAlertMsg alertMsg         = base.GetAlertMessage();
        IDeviceAdl device   = GetDeviceByKey();
        IEHCP_EVENT_FALL_DETECTED specificEvent = IocManager.Instance.Resolve<IEHCP_EVENT_FALL_DETECTED>();
        specificEvent.ehcpEvent    = EHCP_EVENT.FALL_DETECTED;
        specificEvent.deviceNumber = device.DeviceId;
        // RSSI level is always reported as 0 for falls.
        specificEvent.RssiLevel    = 0;
        alertMsg.SpecificEvent     = specificEvent;

        if (device.BaseDeviceType != null)
            alertMsg.DeviceType = device.BaseDeviceType.Value;


        // The flag, not Location itself, guards this read. Both have public setters, so setting
        // Location without the flag leaves the location out, and setting the flag with a null
        // Location fails here.
        if (IsLocationExists)
        {
            var locationCollection = Location.GetAttributeCollection();
            alertMsg.AlertAttributes.AddRange(locationCollection);
        }

        return alertMsg;
    }
}
