using LORRITOR.Bumblebee.Events;

namespace WeR.Infrastructure.Interfaces.Parsing
{
    /// <summary>
    /// Handles user messages (USM) of a panel.
    /// </summary>
    public interface IEventMessageParserUsm
    {
        void HandleUsm(string eventText);
        void HandleUsm(EventsMessage eventsMessage);
    }
}
