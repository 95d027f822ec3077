using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.Smpp
{
    public class EHCP_AWAKE_AND_WELL : IEHCP_AWAKE_AND_WELL
    {
        public IAdlRulePresence Rule { get; set; }
        public IAdlRulePeriod Period { get; set; }
        public int deviceNumber { get; set; }
        public string DeviceIdentifier { get; set; }
        public EHCP_EVENT ehcpEvent { get; set; }
        public List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }
        public void FromMessage(EventMessageParserInputDto input) => throw new NotImplementedException();
    }
}
