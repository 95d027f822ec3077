/*
 * One call takes a server message payload and returns a consumer response.
 */
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace LORRITOR.EventUploader.Common.Interfaces;

public interface IEupEventUploader
{
    MessageConsumerResponse HandleMessage(IEupServerMessagePayload message);
}
