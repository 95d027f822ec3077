/*
 * Builds the alert message for an EPA-not-worn server event. It takes the base alert message,
 * resolves a specific-event object from the IoC container and tags it with the EPA_NOT_WORN code.
 * It then attaches that object to the message and copies device details when the device has a base
 * type.
 */
using System;
using PostSharp.Patterns.Aspects;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.Parsing;

[Serializable]
[MethodAspects.WeRInfrastructureAspect]
public class EpaNotWornServerEvent : ServerEventBase, IEpaNotWornServerEvent
{
    public override ServerEventTypesEnum EventType =>
        ServerEventTypesEnum.EpaNotWorn;

    public IAlertMsg GetAlertMessage()
    {
        IAlertMsg alertMsg = base.GetAlertMessage();
        var       device   = GetDeviceByKey();
        IEHCP_EPA_NOT_WORN specificEvent = IocManager.Instance
           .Resolve<IEHCP_EPA_NOT_WORN>();
            specificEvent.ehcpEvent = EHCP_EVENT.EPA_NOT_WORN;

        alertMsg.SpecificEvent = specificEvent;

        // Device type and device number are set only in this branch, so with a null BaseDeviceType
        // the specific event keeps the device number it was resolved with.
        if (device.BaseDeviceType != null)
        {
            alertMsg.DeviceType         = device.BaseDeviceType.Value;
            specificEvent.deviceNumber  = device.DeviceId;
        }

        return alertMsg;
    }
}
