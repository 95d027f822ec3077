using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;

namespace BL.Devices
{
    public class EHCP_PAIRED_DEVICE_BATTERY_STATUS : IEHCP_PAIRED_DEVICE_BATTERY_STATUS
    {
        public BatteryStatusEnum BatteryStatus { get; set; }
        public int deviceNumber { get; set; }
        public string DeviceIdentifier { get; set; }
        public EHCP_EVENT ehcpEvent { get; set; }
        public List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }
        public void FromMessage(EventMessageParserInputDto input) => throw new NotImplementedException();
    }
}
