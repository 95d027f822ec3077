using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_COMMUNICATION_CHANNEL_FAULT : IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT
    {
        public PanelCommunicationModuleTypes Channel { get; set; }
        public string Reason { get; set; }
        public int TimeSinceFailure { get; set; }
        public int deviceNumber { get; set; }
        public string DeviceIdentifier { get; set; }
        public EHCP_EVENT ehcpEvent { get; set; }
        public List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }
        public void FromMessage(EventMessageParserInputDto input) => throw new NotImplementedException();
    }
}
