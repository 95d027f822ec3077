/*
 * Marks a Kafka carbon monoxide event as an EHCP state event and turns it into an alert. The base
 * class builds the common message, and a container-resolved alarm event carrying this event's code
 * and extra attributes is attached to it.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace BL.Parsing.Kafka;

public class KafkaEventCarbonMonoxide : ExternalSystemKafkaEventBase, IExternalSystemEventCarbonMonoxide
{
    public override EHCP_EVENT EhcpEvent { get { return EHCP_EVENT.CarbonMonocideAlarm; } }

    public override ExternalSystemEventTypesEnum EventType
    {
        get { return ExternalSystemEventTypesEnum.EHCP; }
    }

    public override ExternalSystemStateTypeEnum StateType { get { return ExternalSystemStateTypeEnum.State; } }

    public IAlertMsg GetAlertMessage()
    {
        var alertMessage = base.GetAlertMessage();
        var ehcpEvent = IocManager.Instance.Resolve<IEHCP_EVENT_Carbon_Monoxide_Alarm>();
        // Copies the override's fixed event code onto the resolved object so the attached event
        // reports the same code.
        ehcpEvent.ehcpEvent = EhcpEvent;
        ehcpEvent.AdditionalAttributes = GetAdditionalAttributes();
        alertMessage.SpecificEvent = ehcpEvent;
        return alertMessage;
    }
}
