// Types of BL.Settings.Adl.Alerts.CloseEvents that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;
using WeR.Infrastructure.Interfaces.Panel.BatchCommandHandler;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    /// <summary>
    /// Declares no members of its own, so it holds no state and adds no validation code.
    /// </summary>
    public class AdlCloseEventsValidator : IAdlCloseEventsValidator
    {
    }

    /// <summary>
    /// Empty like the validator, so an instance carries no data.
    /// </summary>
    public class NotificationEventHandler : INotificationEventHandler
    {
    }

    /// <summary>
    /// No parameter properties are declared here, so an instance carries none.
    /// </summary>
    public class NotificationEventParameters : INotificationEventParameters
    {
    }
}
