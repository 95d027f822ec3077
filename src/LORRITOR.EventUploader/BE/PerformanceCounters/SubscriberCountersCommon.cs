/*
 * Names and help texts for the Performance Monitor category and counters of the event uploader
 * subscriber.
 */
namespace LORRITOR.EventUploader.BE.PerformanceCounters
{
    /// <summary>
    /// SubscriberCountersCommon - Contains the Performance Monitor Counter Strings used by the EventUploader Subscriber.
    /// </summary>
    public class SubscriberCountersCommon
    {
        /// <summary>
        /// The category name and its description text.
        /// </summary>
        public const string PerfmonCatagoryNameStr = "WeR System - EventUploader Subscriber";
        public const string PerfmonCatagoryInfo = "WeR System - EventUploader Subscriber performace counters";

        /// <summary>
        /// The counters form three groups: successful events, retries and failed events. Each group
        /// has a running count and a per-second rate, and each counter has a name constant followed
        /// by its help text constant.
        /// </summary>
        public const string SuccessfulEventsNameStr = "# of Current Successful Events";
        public const string SuccessfulEventsHelpStr = "Total number of Current Successful Events";

        public const string SuccessfulEventsPerSecondNameStr = "Successful Events / sec";
        public const string SuccessfulEventsPerSecondHelpStr = "Rate of Successful Event per second";


        public const string RetryEventsNameStr = "# of Retries";
        public const string RetryEventsHelpStr = "Total number of Current Retries";

        public const string RetryEventsPerSecondNameStr = "Retries / sec";
        public const string RetryEventsPerSecondHelpStr = "Rate of Retries per second";

        public const string FailedEventsNameStr = "# of Failed Events";
        public const string FailedVideoEventsHelpStr = "Total number of Failed Events";

        public const string FailedEventsPerSecondNameStr = "Failed Events / sec";
        public const string FailedEventsPerSecondHelpStr = "Rate of Failed Event per second";
    }
}
