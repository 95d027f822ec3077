using BL.Parsing.Infra;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using IElraRaContainer = WeR.Infrastructure.Infrastructure.Ioc.IocManager;

namespace BL.Parsing
{
    /// <summary>
    /// The event message parser fall detected class
    /// </summary>
    /// <seealso cref="BL.Parsing.EventMessageParserBase" />
    public class EventMessageParserFallDetected : EventMessageParserBase
    {
        /// <summary>
        /// Gets the event code.
        /// </summary>
        /// <returns></returns>
        [Log(AttributePriority = 25)]
        protected override string GetEventCode()
        {
            // Fall detected events arrive with the code "AFD".
            return "AFD";
        }
        /// <summary>
        /// Gets the specific.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        [Log(AttributePriority = 25)]
        protected override IEHCP_EVENT_MESSAGE GetSpecific(EventMessageParserInputDto input)
        {
            // Every AFD event gives the same event type, whatever the additional data holds.
            return IElraRaContainer.Instance.Resolve<IEHCP_EVENT_FALL_DETECTED>();

        }
    }
}
