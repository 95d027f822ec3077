using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// The state an alert is recorded in, and whether its severity text is dropped.
    /// </summary>
    public class AlertStateHandlerExtResult
    {
        public EventState EventState { get; set; }
        public bool ResetSeverityString { get; set; }

        public static AlertStateHandlerExtResult GetNewInstace(EventState eventState)
        {
            return new AlertStateHandlerExtResult { EventState = eventState };
        }

        /// <summary>A report (of a return to normal: no severity), else an open alert (state 0).</summary>
        public static AlertStateHandlerExtResult OpenOrReport(bool report) =>
            report ? new AlertStateHandlerExtResult { EventState = EventState.Report, ResetSeverityString = true } : GetNewInstace(0);
    }
}
