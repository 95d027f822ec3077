/*
 * Builds alert messages from incoming events, with one subclass per event type code. A caller
 * first asks CanParseBy, which by default compares the subclass's code with input.EventTypeCode,
 * ignoring case. It then calls Parse. Parse resolves an alert from the container, copies the
 * device type, and sets SpecificEvent to a message object chosen by the subclass, which fills
 * itself from the same input.
 */
using PostSharp.Patterns.Diagnostics;
using System.Runtime.ExceptionServices;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using ElraRa.Zeus.Core.BaseClasses.Attributes;

namespace BL.Parsing;

/// <summary>
/// Applies to 1 event
/// </summary>
public abstract class EventMessageParserBase : IEventMessageParser
{
    protected abstract string GetEventCode();

    private string EventCode
    {
        [Log(nameof(GetEventCode), OutputLogEntryKind.Exit)]
        get => GetEventCode();
    }

    /// <summary>
    /// Checks if this parser is applicable.
    /// Can be extended by specific implementations.
    /// </summary>
    [Log(nameof(CanParseBy), OutputLogEntryKind.Exit)]
    public bool CanParseBy(EventMessageParserInputDto input)
        => CanParseByInternal(input);

    /// <summary>
    /// Ignoring case means an incoming "cls" still matches a parser returning "CLS". Overrides can
    /// add further conditions.
    /// </summary>
    [Log(nameof(CanParseByInternal), OutputLogEntryKind.Exit)]
    protected virtual bool CanParseByInternal(EventMessageParserInputDto input)
        => EventCode.Equals(input.EventTypeCode, StringComparison.InvariantCultureIgnoreCase);

    /// <summary>
    /// Parses the AdlEvent
    /// </summary>
    [Log(nameof(Parse), OutputLogEntryKind.Exit)]
    public IAlertMsg Parse(EventMessageParserInputDto input)
    {
        IAlertMsg alertMsg = IocManager.Instance.Resolve<IAlertMsg>();
        alertMsg.DeviceType = input.DeviceType;
        alertMsg.SpecificEvent = ParseSpecificEventMessage(input);

        return alertMsg;
    }

    [Log(nameof(ParseSpecificEventMessage), OutputLogEntryKind.Exit)]
    private IEHCP_EVENT_MESSAGE ParseSpecificEventMessage(EventMessageParserInputDto input)
    {
        // GetSpecific only chooses the message type; FromMessage then reads the input fields, so
        // subclasses never parse fields themselves.
        IEHCP_EVENT_MESSAGE specific = GetSpecific(input);
        specific.FromMessage(input);

        return specific;
    }

    [Log(nameof(GetSpecific), OutputLogEntryKind.Exit)]
    protected abstract IEHCP_EVENT_MESSAGE GetSpecific(EventMessageParserInputDto input);
}
