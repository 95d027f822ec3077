using System;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace WeR.Infrastructure.Utils.Logging
{
    /// <summary>
    /// Writes an error caught by a handler to the log.
    /// </summary>
    public static class LogWriter
    {
        private static readonly global::WeR.Infrastructure.Logging.Logger Logger = new global::WeR.Infrastructure.Logging.Logger(typeof(LogWriter), WeRLogicalUnit.Parsing);

        public static void MtLogError(Exception exception)
        {
            Logger.Error(exception.Message, exception);
        }
    }
}
