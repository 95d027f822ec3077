using WeR.Infrastructure.Enums.Adl;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A range of panels to check, and what to check them for.
    /// </summary>
    public interface IPanelGroupsServerMessagePayload : IServerMessagePayload
    {
        PanelGroupsPayloadTypesEnum GroupType { get; set; }
        int StartPanelId { get; set; }
        int EndPanelId { get; set; }
    }
}
