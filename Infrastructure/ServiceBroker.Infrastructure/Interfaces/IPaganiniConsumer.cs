using System;
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Interfaces
{
    /// <summary>
    /// Listens on one logic unit's queue and hands its messages to the consumer registered for it.
    /// </summary>
    public interface IPaganiniConsumer : IDisposable
    {
        void Init(string logicUnitId, PaganiniLoadingParamters paramters);
    }
}
