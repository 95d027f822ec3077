using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;

namespace BL.Parsing.ServerEvents
{
    public class EHCP_EVENT_ALARM_PHOTO_IN_SERVER : IEHCP_EVENT_ALARM_PHOTO_IN_SERVER
    {
        public List<string> Links { get; set; }
        public int deviceNumber { get; set; }
        public string DeviceIdentifier { get; set; }
        public EHCP_EVENT ehcpEvent { get; set; }
        public List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }
        public void FromMessage(EventMessageParserInputDto input) => throw new NotImplementedException();
    }
}
