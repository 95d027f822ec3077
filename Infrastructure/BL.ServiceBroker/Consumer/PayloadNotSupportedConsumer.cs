using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.ServiceBroker.Consumer
{
    /// <summary>
    /// A consumer that CoreIocInstaller registers and whose work no file describes: it logs each message and answers
    /// PayloadNotSupported.
    /// </summary>
    public abstract class PayloadNotSupportedConsumer : IServiceBrokerMessageConsumer
    {
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            new Logger(GetType(), WeRLogicalUnit.BL).Warn($"{GetType().Name} has no work described for {message?.GetType().Name}", true, nameof(HandleMessage));
            return new MessageConsumerResponse { ResponseType = MessageConsumerResponseTypes.PayloadNotSupported };
        }

        public void Dispose()
        {
        }
    }
}
