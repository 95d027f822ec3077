/*
 * Publisher-side wrapper that sends a server message through a service broker publisher proxy for
 * its logic unit.
 */
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Configuration;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;

namespace LORRITOR.EventUploader.BE
{
    public class EupSubscriberWraperPublisher : EupSubscriberWraperBase
    {
        /// <summary>
        /// The serviceBrokerType argument is ignored, and the base receives the fixed string
        /// Publisher.
        /// </summary>
        public EupSubscriberWraperPublisher(string logicUnitId, string serviceBrokerType, string moduleIdentifier, string serviceName, string serviceIdentifier)
            : base(logicUnitId, "Publisher", moduleIdentifier, serviceName, serviceIdentifier)
        {
        }

        public void Publish(IServerMessage serverMessage)
        {
            PaganiniLoadingParamters paramters = PaganiniLoadingParamtersBuilder.Build(ModuleIdentifier, ServiceIdentifier, ServiceName);

            // A proxy is obtained and disposed on every call. Wait blocks until the publish task
            // finishes and rethrows any failure wrapped in an AggregateException.
            using (IPaganiniPublisherProxy publisher = ServiceBrokerCache.Instance.GetPublisherProxy(LogicUnitId, paramters))
            {
                publisher.Publish(serverMessage).Wait();
            }
        }
    }
}
