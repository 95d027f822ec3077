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
    }
}
