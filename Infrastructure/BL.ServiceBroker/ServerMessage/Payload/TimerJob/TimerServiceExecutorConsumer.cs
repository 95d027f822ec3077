/*
 * Gives PayloadNotSupportedConsumer's unchanged behaviour a second type, found by the constant
 * RegistrationName.
 */
using BL.ServiceBroker.Consumer;

namespace BL.ServiceBroker.ServerMessage.Payload.TimerJob
{
    public class TimerServiceExecutorConsumer : PayloadNotSupportedConsumer
    {
        public const string RegistrationName = "TimerServiceExecutorConsumer";
    }
}
