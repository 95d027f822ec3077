using System.Collections.Generic;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// Activities of a panel sent to the activity parser.
    /// </summary>
    public interface IActivitiesServerMessagePayload : IServerMessagePayload
    {
        int PanelId { get; set; }
        string PanelSerial { get; set; }
        List<IActivitiesServerMessagePayloadSingleActivity> Activities { get; set; }
    }
}
