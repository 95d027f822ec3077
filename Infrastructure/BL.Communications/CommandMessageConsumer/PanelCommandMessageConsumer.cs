/*
 * Adds only a registration name to what PayloadNotSupportedConsumer already does.
 */
using BL.ServiceBroker.Consumer;

namespace BL.Communications.CommandMessageConsumer
{
    public class PanelCommandMessageConsumer : PayloadNotSupportedConsumer
    {
        public const string RegistrationName = "PanelCommandMessageConsumer";
    }
}
