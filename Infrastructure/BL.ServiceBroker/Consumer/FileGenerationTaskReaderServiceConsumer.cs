/*
 * Adds nothing to PayloadNotSupportedConsumer except its registration-name constant.
 */
namespace BL.ServiceBroker.Consumer
{
    public class FileGenerationTaskReaderServiceConsumer : PayloadNotSupportedConsumer
    {
        public const string RegistrationName = "FileGenerationTaskReaderServiceConsumer";
    }
}
