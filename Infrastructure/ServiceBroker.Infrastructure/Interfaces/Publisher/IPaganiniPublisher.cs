using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces.Publisher
{
    /// <summary>
    /// The connection that publishes to one logic unit's channel; the service-broker cache keeps one per logic unit.
    /// </summary>
    public interface IPaganiniPublisher : IDisposable
    {
        void Init(string logicUnitId, PaganiniLoadingParamters paramters);
        Task<IEnumerable<MessageConsumerResponse>> Publish(IServerMessage serverMessage);
    }
}
