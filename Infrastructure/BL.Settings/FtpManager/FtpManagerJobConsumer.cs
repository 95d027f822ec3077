/*
 * A job consumer that adds only its registration name to PayloadNotSupportedConsumer.
 */
using BL.ServiceBroker.Consumer;

namespace BL.Settings.FtpManager
{
    public class FtpManagerJobConsumer : PayloadNotSupportedConsumer
    {
        public const string RegistrationName = "FtpManagerJobConsumer";
    }
}
