/*
 * Maps a Kafka window sensor event onto fixed classification values and builds the alert message
 * for it. The overridden properties return constants: a window-sensor-fail EHCP event, a
 * failure-loop event type and a fail state.
 */
namespace BL.Parsing.Kafka
{
    using WeR.Infrastructure.Enums.AdlEventModel;
    using WeR.Infrastructure.Enums;
    using WeR.Infrastructure.Interfaces.AdlEventModel;
    using WeR.Infrastructure.Infrastructure.Ioc;
    using WeR.Infrastructure.Interfaces.KafkaEvents;
    using PostSharp.Patterns.Diagnostics;

    /// <summary>
    /// Класс для обработки события с датчика окна
    /// </summary>
    public class KafkaEventWindowSensor : ExternalSystemKafkaEventBase, IExternalSystemEventWindowSensor
    {
        [Log]
        public override EHCP_EVENT EhcpEvent
        {
            get { return EHCP_EVENT.WINDOW_SENSOR_FAIL; }
        }

        [Log]
        public override ExternalSystemEventTypesEnum EventType
        {
            get { return ExternalSystemEventTypesEnum.FailureLoop; }
        }

        [Log]
        public override ExternalSystemStateTypeEnum StateType
        {
            get { return ExternalSystemStateTypeEnum.Fail; }
        }
        /// <summary>
        /// Получение рабочего события(сообщения)
        /// для отправки в ядро
        /// </summary>
        /// <returns>Событие(сообщение)</returns>
        [Log]
        public IAlertMsg GetAlertMessage()
        {
            // The base class builds the shared part of the message, and only its SpecificEvent is
            // set here.
            IAlertMsg result = base.GetAlertMessage();

            IEHCP_EVENT_Window_Open specificEvent = IocManager.Instance.Resolve<IEHCP_EVENT_Window_Open>();
            // Copies the overridden EhcpEvent constant, so the attached event carries the
            // window-sensor-fail code.
            specificEvent.ehcpEvent = EhcpEvent;
            // The attributes come from the base class's GetAdditionalAttributes and are assigned
            // to the attached event without change.
            specificEvent.AdditionalAttributes = GetAdditionalAttributes();
            result.SpecificEvent = specificEvent;
            return result;
        }
    }
}
