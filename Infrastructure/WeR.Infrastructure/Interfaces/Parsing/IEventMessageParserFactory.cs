using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Parsing
{
    /// <summary>
    /// Parses an event by the parser for its event code.
    /// </summary>
    public interface IEventMessageParserFactory
    {
        IAlertMsg Parse(EventMessageParserInputDto input);
    }
}
