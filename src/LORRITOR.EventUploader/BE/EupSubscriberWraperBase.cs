/*
 * Holds the service broker addressing shared by the publisher and consumer wrappers: logic unit,
 * module, service name, service identifier and broker type. Each derived constructor passes its
 * own fixed broker type, and SerializedMessageType is not set here.
 */
namespace LORRITOR.EventUploader.BE
{
    public abstract class EupSubscriberWraperBase
    {
        public string LogicUnitId { get; set; }

        public string ServiceBrokerType { get; set; }

        public string ModuleIdentifier { get; set; }

        public string ServiceName { get; set; }

        public string ServiceIdentifier { get; set; }

        public string SerializedMessageType { get; set; }

        protected EupSubscriberWraperBase(string logicUnitId, string serviceBrokerType, string moduleIdentifier, string serviceName, string serviceIdentifier)
        {
            LogicUnitId = logicUnitId;
            ServiceBrokerType = serviceBrokerType;
            ModuleIdentifier = moduleIdentifier;
            ServiceName = serviceName;
            ServiceIdentifier = serviceIdentifier;
        }
    }
}
