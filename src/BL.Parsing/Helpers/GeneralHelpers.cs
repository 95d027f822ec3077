using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Parsing.Helpers
{
    /// <summary>
    /// Writes the parsing server's messages to the log.
    /// </summary>
    public static class GeneralHelpers
    {
        private static readonly Logger Logger = new Logger(typeof(GeneralHelpers), WeRLogicalUnit.Parsing);

        public static void WriteToLog(string message)
        {
            // Everything is logged at error level with no exception attached, whatever the message
            // is about.
            Logger.ErrorWithoutException(nameof(WriteToLog), message);
        }
    }
}
