/*
 * Maps a Kafka smoke detector event onto fixed classification values and builds the alert message
 * for it. The three overridden properties return constants: a smoke-detector-fire EHCP event, a
 * detect-loop event type and a fail state. GetAlertMessage takes the common message built by the
 * base class and attaches a peripheral-status-changed event resolved from the IoC container.
 */
namespace BL.Parsing.Kafka
{
    using PostSharp.Patterns.Diagnostics;
    using WeR.Infrastructure.Enums;
    using WeR.Infrastructure.Enums.AdlEventModel;
    using WeR.Infrastructure.Interfaces.AdlEventModel;
    using WeR.Infrastructure.Infrastructure.Ioc;
    using WeR.Infrastructure.Interfaces.KafkaEvents;

    public class KafkaEventSmokeDetector : ExternalSystemKafkaEventBase, IExternalSystemEventSmokeDetector
    {
        [Log]
        public override EHCP_EVENT EhcpEvent
        {
            get { return EHCP_EVENT.SMOKE_DETECTOR_FIRE; }
        }

        [Log]
        public override ExternalSystemEventTypesEnum EventType
        {
            get { return ExternalSystemEventTypesEnum.DetectLoop; }
        }

        [Log]
        public override ExternalSystemStateTypeEnum StateType
        {
            get { return ExternalSystemStateTypeEnum.Fail; }
        }

        [Log]
        public IAlertMsg GetAlertMessage()
        {
            IAlertMsg result = base.GetAlertMessage();

            // The attached event is filled with this class's EhcpEvent constant and the base
            // class's additional attributes before it is placed on the message.
            IEHCP_EVENT_PERIPHERAL_STATUS_CHANGED specifiedEvent =
                IocManager.Instance.Resolve<IEHCP_EVENT_PERIPHERAL_STATUS_CHANGED>();
            specifiedEvent.ehcpEvent = EhcpEvent;
            specifiedEvent.AdditionalAttributes = GetAdditionalAttributes();
            result.SpecificEvent = specifiedEvent;
            return result;
        }
    }
}
