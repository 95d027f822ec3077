namespace BL.Parsing.Kafka
{
    using PostSharp.Patterns.Diagnostics;
    using ElraRa.Infrastructure.Enums;
    using ElraRa.Infrastructure.Enums.AdlEventModel;
    using ElraRa.Infrastructure.Interfaces.AdlEventModel;
    using ElraRa.Infrastructure.Infrastructure.Ioc;
    using ElraRa.Infrastructure.Interfaces.KafkaEvents;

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

            IEHCP_EVENT_PERIPHERAL_STATUS_CHANGED specifiedEvent =
                IocManager.Instance.Resolve<IEHCP_EVENT_PERIPHERAL_STATUS_CHANGED>();
            specifiedEvent.ehcpEvent = EhcpEvent;
            specifiedEvent.AdditionalAttributes = GetAdditionalAttributes();
            result.SpecificEvent = specifiedEvent;
            return result;
        }
    }
}
