/*
 * Describes one event received from an external system: the panel and account it concerns, event
 * and server times in local and UTC form, an optional bit value and the raw message. Its read-only
 * members give its source name, event type, state type and EHCP event. It converts itself into an
 * alert message plus extra alert attribute pairs for alert handling.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// An event from an external system (Kafka, PERS).
    /// </summary>
    public interface IExternalSystemEvent
    {
        int PanelId { get; set; }
        string AccountNumber { get; set; }
        string ResidentCode { get; set; }
        string InstanceName { get; set; }
        DateTime EventDate { get; set; }
        DateTime EventUtcDate { get; set; }
        DateTime ServerTime { get; set; }
        DateTime ServerUtcTime { get; set; }
        bool? BitValue { get; set; }
        string OriginalMessage { get; set; }
        string ExternalSystemName { get; }
        ExternalSystemEventTypesEnum EventType { get; }
        ExternalSystemStateTypeEnum StateType { get; }
        EHCP_EVENT EhcpEvent { get; }
        /// <summary>
        /// Two conversions feed alert handling: the alert message itself, and attribute pairs to
        /// attach to it.
        /// </summary>
        IAlertMsg GetAlertMessage();
        List<KeyValuePair<AlertAttributeTypeEnum, string>> GetAdditionalAttributes();
    }
}
