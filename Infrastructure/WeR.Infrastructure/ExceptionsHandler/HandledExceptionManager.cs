using System;
using System.Runtime.ExceptionServices;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace WeR.Infrastructure.ExceptionsHandler
{
    /// <summary>
    /// Handles exceptions a caller catches, by policy.
    /// </summary>
    public static class HandledExceptionManager
    {
        private static readonly Logger Logger = new Logger(typeof(HandledExceptionManager), WeRLogicalUnit.Parsing);

        /// <summary>
        /// Logs the exception; every policy but Suppress throws it on.
        /// </summary>
        public static void ProcessException(ExceptionHandlingPolicyTypeEnum policy, Exception exception)
        {
            Logger.Error(exception.Message, exception);
            if (policy != ExceptionHandlingPolicyTypeEnum.Suppress)
            {
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }
    }
}
