// Types of WeR.Infrastructure.Interfaces.KafkaEvents that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    public interface IEventCloseReasonFeedback
    {
    }

    public interface IEventHubProducerHandler
    {
    }

    public interface INotificationEventParameters
    {
    }

    public interface INotificationEventSendValidator
    {
    }
}
