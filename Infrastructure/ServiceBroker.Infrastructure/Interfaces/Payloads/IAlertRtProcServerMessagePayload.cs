using System;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// A parsed event of a panel for the alert handler: the alert message and where it came from.
    /// </summary>
    public interface IAlertRtProcServerMessagePayload : IServerMessagePayload
    {
        int iCpId { get; set; }
        int iDevId { get; set; }
        DateTime dTime { get; set; }
        DateTime dLogTime { get; set; }
        string iType { get; set; }
        int iState { get; set; }
        string originalMsg { get; set; }
        int iParam1 { get; set; }
        int iParam2 { get; set; }
        int iParam3 { get; set; }
        int iParam4 { get; set; }
        int iParam5 { get; set; }
        IAlertMsg HealthCareEventsMessage { get; set; }
    }
}
