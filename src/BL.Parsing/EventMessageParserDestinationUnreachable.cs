using BL.Parsing.Infra;
using PostSharp.Patterns.Diagnostics;
using System;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using IElraRaContainer = WeR.Infrastructure.Infrastructure.Ioc.IocManager;

namespace BL.Parsing
{
    /// <summary>
    /// The event message parse destination unreachable class
    /// </summary>
    /// <seealso cref="BL.Parsing.EventMessageParserBase" />
    public class EventMessageParserDestinationUnreachable : EventMessageParserBase
    {
        /// <summary>
        /// Gets the event code.
        /// </summary>
        /// <returns></returns>
        [Log(AttributePriority = 25)]
        protected override string GetEventCode()
        {
            // Destination unreachable events arrive with the code "TDU".
            return "TDU";
        }
        /// <summary>
        /// Gets the specific.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        [Log(AttributePriority = 25)]
        protected override IEHCP_EVENT_MESSAGE GetSpecific(EventMessageParserInputDto input)
        {
            //בדיקה האם צימוד או ניתוק מהאלדר
            if (input.EventTypeAdditionalData.Equals("A", StringComparison.InvariantCultureIgnoreCase))
            {
                // "A", in any case, gives the open event. Any other value gives the restore event.
                // EventTypeAdditionalData must not be null.
                return IElraRaContainer.Instance.Resolve<IEHCP_EVENT_DESTINATION_UNREACHABLE_OPEN>();

            }
            else
            {
                return IElraRaContainer.Instance.Resolve<IEHCP_EVENT_DESTINATION_UNREACHABLE_RESTORE>();
            }
        }
    }
}
