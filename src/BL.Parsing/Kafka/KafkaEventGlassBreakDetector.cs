/*
 * Represents a Kafka glass-break alarm from an external system, with a fixed event code, event
 * type and UP state. Its alert message is the base alert with a glass-break-specific event
 * attached, resolved from the shared container and filled with this code and the base's additional
 * attributes.
 */
using PostSharp.Aspects;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Types.Helpers;

namespace BL.Parsing.Kafka
{
    public class KafkaEventGlassBreakDetector : ExternalSystemKafkaEventBase, IExternalSystemEventGlassBreakDetector
    {
        public override EHCP_EVENT EhcpEvent
        {
            get
            {
                return EHCP_EVENT.GLASS_ALARM;
            }
        }

        public override ExternalSystemEventTypesEnum EventType
        {
            get
            {
                return ExternalSystemEventTypesEnum.GlassBreakDetectionSensorGlassBreakAlarm;
            }
        }

        /// <summary>
        /// The getter returns a constant, so each instance reports the UP state whatever message it
        /// was built from.
        /// </summary>
        public override ExternalSystemStateTypeEnum StateType
        {
            get
            {
                return ExternalSystemStateTypeEnum.UP;
            }
        }

        public IAlertMsg GetAlertMessage()
        {
            var retVal = base.GetAlertMessage();
            var eventMsg = ContainerBuilderInstance.ContainerBuilder.Resolve<IEHCP_EVENT_Glass_Break_Detector_Alarm>();
            eventMsg.ehcpEvent = EhcpEvent;
            eventMsg.AdditionalAttributes = GetAdditionalAttributes();
            retVal.SpecificEvent = eventMsg;
            return retVal;
        }
    }
}
