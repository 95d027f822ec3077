/*
 * Handles events coded TCF, where the additional data decides between a communication channel
 * fault message and a restore message.
 */
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using ElraRa.Zeus.Core.BaseClasses.Attributes;

namespace BL.Parsing;

public class EventMessageParserCommunicationChannelFault : EventMessageParserBase
{
    [Log(nameof(GetEventCode), OutputLogEntryKind.Exit)]
    protected override string GetEventCode()
        => "TCF";

    [Log(nameof(GetSpecific), OutputLogEntryKind.Exit)]
    protected override IEHCP_EVENT_MESSAGE GetSpecific(EventMessageParserInputDto input)
    {
        // "A" or "a" selects the fault message; any other value, including an empty string,
        // selects the restore message.
        if (input.EventTypeAdditionalData.Equals("A", StringComparison.InvariantCultureIgnoreCase))
        {
            return IocManager.Instance.Resolve<IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT>();
        }

        return IocManager.Instance.Resolve<IEHCP_EVENT_COMMUNICATION_CHANNEL_FAULT_RESTORE>();
    }
}
