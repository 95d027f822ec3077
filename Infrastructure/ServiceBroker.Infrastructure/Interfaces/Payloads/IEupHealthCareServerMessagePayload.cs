using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An alert of the health-care server sent to the event uploader.
    /// </summary>
    public interface IEupHealthCareServerMessagePayload : IEupServerMessagePayload
    {
        string EventCode { get; set; }
        int AccountId { get; set; }
        IAlertMsg HealthCareEventsMessage { get; set; }
    }
}
