/*
 * Carries a manually reported alert: the alert's numeric fields and text, two free parameters, and
 * four timestamps.
 */
using System;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An alert reported by hand (sick, technical) for a panel.
    /// </summary>
    public interface IAlertManualMessagePayload : IServerMessagePayload
    {
        int iCpId { get; set; }
        int eAlrtGroupType { get; set; }
        string sAlertTxt { get; set; }
        int iAlertState { get; set; }
        DateTime dAlrtDt { get; set; }
        string param1 { get; set; }
        string param2 { get; set; }
        int installId { get; set; }
        DateTime PanelTime { get; set; }
        /// <summary>
        /// Panel and server times each come as a local value and a UTC value, and each value is set
        /// on its own.
        /// </summary>
        DateTime PanelUtcTime { get; set; }
        DateTime ServerTime { get; set; }
        DateTime ServerUtcTime { get; set; }
    }
}
