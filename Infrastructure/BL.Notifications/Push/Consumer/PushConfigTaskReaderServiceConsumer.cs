/*
 * A consumer that adds nothing to PayloadNotSupportedConsumer except a constant registration name.
 */
using BL.ServiceBroker.Consumer;

namespace BL.Notifications.Push.Consumer
{
    public class PushConfigTaskReaderServiceConsumer : PayloadNotSupportedConsumer
    {
        public const string RegistrationName = "PushConfigTaskReaderServiceConsumer";
    }
}
