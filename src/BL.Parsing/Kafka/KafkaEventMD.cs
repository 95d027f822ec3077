/*
 * Two Kafka event classes that both report the motion-detection event and the away state,
 * differing only in their external event type. Each builds an alert by taking the base class's
 * alert message and attaching a motion-detected payload that carries this event's value and its
 * additional attributes.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using EHCP_EVENT = WeR.Infrastructure.Enums.AdlEventModel.EHCP_EVENT;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Parsing.Kafka
{
    /// <summary>
    /// Reports the external away alert type.
    /// </summary>
    public class KafkaEventMotionDetector : ExternalSystemKafkaEventBase, IExternalSystemEventMotionDetector
    {
        public override EHCP_EVENT EhcpEvent => EHCP_EVENT.MDEvent;

        public override ExternalSystemEventTypesEnum EventType => ExternalSystemEventTypesEnum.ALERT_EXTERNAL_AWAY;

        public override ExternalSystemStateTypeEnum StateType => ExternalSystemStateTypeEnum.Away;

        public IAlertMsg GetAlertMessage()
        {
            var alertMsg = base.GetAlertMessage();
            // The payload comes from the IoC container and is filled in before being attached to
            // the alert.
            IEHCP_EVENT_Motion_Detected motionDetectedMessage = IocManager.Instance.Resolve<IEHCP_EVENT_Motion_Detected>();

            motionDetectedMessage.ehcpEvent = this.EhcpEvent;
            motionDetectedMessage.AdditionalAttributes = this.GetAdditionalAttributes();

            // The returned alert keeps the fields set by the base method and adds the motion
            // payload as its specific event.
            alertMsg.SpecificEvent = motionDetectedMessage;

            return alertMsg;
        }
    }
    /// <summary>
    /// Built the same way as the class above; only the event type differs, reporting a camera
    /// motion-detection alert.
    /// </summary>
    public class KafkaEventCameraMD : ExternalSystemKafkaEventBase, IExternalSystemEventCameraMD
    {
        public override EHCP_EVENT EhcpEvent => EHCP_EVENT.MDEvent;

        public override ExternalSystemEventTypesEnum EventType => ExternalSystemEventTypesEnum.ALERT_EXTERNAL_CAMERA_MD;

        public override ExternalSystemStateTypeEnum StateType => ExternalSystemStateTypeEnum.Away;

        public IAlertMsg GetAlertMessage()
        {
            var alertMsg = base.GetAlertMessage();
            IEHCP_EVENT_Motion_Detected motionDetectedMessage = IocManager.Instance.Resolve<IEHCP_EVENT_Motion_Detected>();

            motionDetectedMessage.ehcpEvent = this.EhcpEvent;
            motionDetectedMessage.AdditionalAttributes = this.GetAdditionalAttributes();

            alertMsg.SpecificEvent = motionDetectedMessage;

            return alertMsg;
        }
    }
}
