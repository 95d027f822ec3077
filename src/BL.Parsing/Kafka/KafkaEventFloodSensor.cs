/*
 * Represents a Kafka flood-sensor alarm from an external system, with a fixed event code, event
 * type and UP state. Its alert is the base alert with a specific event attached; that event is
 * resolved from the shared container and carries this code and the base's additional attributes.
 */
using PostSharp.Aspects;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Types.Helpers;

namespace BL.Parsing.Kafka
{
    public class KafkaEventFloodSensor : ExternalSystemKafkaEventBase, IExternalSystemEventFloodSensor
    {
        public override EHCP_EVENT EhcpEvent
        {
            get
            {
                return EHCP_EVENT.FLOOD_SENSOR_ALARM;
            }
        }

        public override ExternalSystemEventTypesEnum EventType
        {
            get
            {
                return ExternalSystemEventTypesEnum.FloodDetectionSensorAlarm;
            }
        }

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
            // A generic peripheral-status-changed event type is resolved here, so the flood alarm
            // is told apart only by the code set on the next line.
            var eventMsg = ContainerBuilderInstance.ContainerBuilder.Resolve<IEHCP_EVENT_PERIPHERAL_STATUS_CHANGED>();
            eventMsg.ehcpEvent = EhcpEvent;
            eventMsg.AdditionalAttributes = GetAdditionalAttributes();
            retVal.SpecificEvent = eventMsg;
            return retVal;
        }
    }
}
