/*
 * Consumer-side wrapper that fetches a service broker consumer for its logic unit.
 */
using ServiceBroker.Infrastructure.Cache;
using ServiceBroker.Infrastructure.Configuration;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;

namespace LORRITOR.EventUploader.BE
{
    public class EupSubscriberWraperConsumer : EupSubscriberWraperBase
    {
        /// <summary>
        /// The serviceBrokerType argument is ignored, and the broker type is always the name of the
        /// Consumer enum value.
        /// </summary>
        public EupSubscriberWraperConsumer(string logicUnitId, string serviceBrokerType, string moduleIdentifier, string serviceName, string serviceIdentifier)
            : base(logicUnitId, ServiceBrokerConfigurationBrokerTypeEnum.Consumer.ToString(), moduleIdentifier, serviceName, serviceIdentifier)
        {
        }

        public IPaganiniConsumer GetConsumer()
        {
            // The parameters are built from module identifier, service identifier and service name
            // in that order, and the consumer is looked up by logic unit with them.
            PaganiniLoadingParamters paramters = PaganiniLoadingParamtersBuilder.Build(ModuleIdentifier, ServiceIdentifier, ServiceName);

            return ServiceBrokerCache.Instance.GetConsumer(LogicUnitId, paramters);
        }
    }
}
