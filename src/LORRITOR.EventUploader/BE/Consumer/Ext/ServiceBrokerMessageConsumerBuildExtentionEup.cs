/*
 * Passes the consumer's id, parsed as an integer, to Init when the consumer is an
 * IEupSubscriberWrapper; any other consumer is returned from without change.
 */
using LORRITOR.EventUploader.BE.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Extentions;
using WeR.Infrastructure;
using WeR.Infrastructure.Interfaces.EventUploader;
using WeR.Infrastructure.Logging.Entites;

namespace LORRITOR.EventUploader.BE.Consumer.Ext
{
    public class ServiceBrokerMessageConsumerBuildExtentionEup : IServiceBrokerMessageConsumerBuildExtention
    {
        public void Update(IServiceBrokerMessageConsumer consumer, string? id)
        {
            if (consumer is not IEupSubscriberWrapper eup)
            {
                return;
            }
            // int.Parse throws on a null or non-numeric id; an id of "7" becomes Init(7).
            eup.Init(int.Parse(id));
        }

    }
}
