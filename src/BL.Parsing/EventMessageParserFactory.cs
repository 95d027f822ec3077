using PostSharp.Patterns.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using IElraRaContainer = WeR.Infrastructure.Infrastructure.Ioc.IocManager;

namespace BL.Parsing
{
    /// <summary>
    /// The event message parser factory class
    /// </summary>
    /// <seealso cref="WeR.Infrastructure.Interfaces.Parsing.IEventMessageParserFactory" />
    public class EventMessageParserFactory : IEventMessageParserFactory
    {
        /// <summary>
        /// The parsers
        /// </summary>
        private readonly List<IEventMessageParser> _parsers;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventMessageParserFactory"/> class.
        /// </summary>
        public EventMessageParserFactory()
        {
            // Parsers are resolved once when the factory is built. Parsers registered later are
            // not seen.
            _parsers = IElraRaContainer.Instance.ResolveAll<IEventMessageParser>().ToList();
        }

        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        [Log(AttributePriority = 25)]
        public IAlertMsg Parse(EventMessageParserInputDto input)
        {
            // The first parser that accepts the input wins, so registration order decides
            // overlaps. If none accepts it, the result is null.
            return _parsers.FirstOrDefault(o => o.CanParseBy(input))?.Parse(input);
        }
    }
}
