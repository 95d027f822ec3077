using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;

namespace BL.Settings.Adl.Alerts.CloseEvents
{
    public class EHCP_EVENT_MESSAGE : IEHCP_EVENT_MESSAGE
    {
        public int deviceNumber { get; set; }
        public string DeviceIdentifier { get; set; }
        public EHCP_EVENT ehcpEvent { get; set; }
        public List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }

        /// <summary>Reads the event's own data (its device, the fields of its kind) from the parsed panel event.</summary>
        public void FromMessage(EventMessageParserInputDto input)
        {
            if (input.Data != null)
                JsonSerializer.CreateDefault().Populate(input.Data.CreateReader(), this);
        }

        /// <summary>The event's name, as the alert texts read it.</summary>
        public override string ToString() => ehcpEvent.ToString();
    }
}
