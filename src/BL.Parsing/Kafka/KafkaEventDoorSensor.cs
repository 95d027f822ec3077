/*
 * Marks a Kafka door sensor event as an open state and turns it into an alert. The base class
 * builds the common message, and a container-resolved door-open event carrying this event's code
 * and extra attributes is attached to it.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace BL.Parsing.Kafka;

public class KafkaEventDoorSensor : ExternalSystemKafkaEventBase, IExternalSystemEventDoorSensor
{
    public override EHCP_EVENT EhcpEvent { get { return EHCP_EVENT.OnDoorOpen; } }

    public override ExternalSystemEventTypesEnum EventType
    {
        get { return ExternalSystemEventTypesEnum.DoorsSensor; }
    }

    public override ExternalSystemStateTypeEnum StateType { get { return ExternalSystemStateTypeEnum.Open; } }

    public IAlertMsg GetAlertMessage()
    {
        var alertMessage = base.GetAlertMessage();
        var ehcpEvent = IocManager.Instance.Resolve<IEHCP_EVENT_Door_Open>();
        ehcpEvent.ehcpEvent = EhcpEvent;
        ehcpEvent.AdditionalAttributes = GetAdditionalAttributes();
        // Attached only after its fields are set, so the returned alert carries the filled
        // door-open event.
        alertMessage.SpecificEvent = ehcpEvent;
        return alertMessage;
    }
}
