using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Parsing
{
    /// <summary>
    /// Parses the events of one event code.
    /// </summary>
    public interface IEventMessageParser
    {
        bool CanParseBy(EventMessageParserInputDto input);
        IAlertMsg Parse(EventMessageParserInputDto input);
    }
}
