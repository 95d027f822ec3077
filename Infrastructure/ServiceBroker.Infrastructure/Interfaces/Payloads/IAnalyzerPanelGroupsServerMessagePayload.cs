using System;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An analysis job: the process to run over a range of panels and a range of their activities.
    /// </summary>
    public interface IAnalyzerPanelGroupsServerMessagePayload : IServerMessagePayload
    {
        int ProcessId { get; set; }
        int StartPanelId { get; set; }
        int EndPanelId { get; set; }
        int StartActivityId { get; set; }
        int EndActivityId { get; set; }
        int TaskId { get; set; }
    }
}
