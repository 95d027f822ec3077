using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The specific event of an alert message: the device it came from.
    /// </summary>
    public interface IEHCP_EVENT_MESSAGE
    {
        int deviceNumber { get; set; }
        string DeviceIdentifier { get; set; }
        EHCP_EVENT ehcpEvent { get; set; }
        List<KeyValuePair<AlertAttributeTypeEnum, string>> AdditionalAttributes { get; set; }

        /// <summary>
        /// Reads the event's data from the parsed panel event.
        /// </summary>
        void FromMessage(EventMessageParserInputDto input);
    }
}
