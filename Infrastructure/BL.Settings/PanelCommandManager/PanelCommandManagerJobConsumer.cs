/*
 * Extends PayloadNotSupportedConsumer with only the constant RegistrationName, which equals its
 * class name.
 */
using BL.ServiceBroker.Consumer;

namespace BL.Settings.PanelCommandManager
{
    public class PanelCommandManagerJobConsumer : PayloadNotSupportedConsumer
    {
        public const string RegistrationName = "PanelCommandManagerJobConsumer";
    }
}
