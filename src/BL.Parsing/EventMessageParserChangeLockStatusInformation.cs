/*
 * Handles events coded CLS by producing a lock-status change message. The input never affects
 * which message type is chosen.
 */
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using ElraRa.Zeus.Core.BaseClasses.Attributes;

namespace BL.Parsing;

/// <summary>
/// Indicates that the lockout/tagout status has changed (event CODE CLS)
/// </summary>
public class EventMessageParserChangeLockStatusInformation : EventMessageParserBase
{
    [Log(nameof(GetEventCode), OutputLogEntryKind.Exit)]
    protected override string GetEventCode()
       => "CLS";

    /// <summary>
    /// The input is unused here; its fields are read afterwards by FromMessage inside the base
    /// class's Parse.
    /// </summary>
    [Log(nameof(GetSpecific), OutputLogEntryKind.Exit)]
    protected override IEHCP_EVENT_MESSAGE GetSpecific(EventMessageParserInputDto input)
        => IocManager.Instance.Resolve<IEHCP_CHANGE_LOCK_STATUS_INFORMATION>();
}
