/*
 * Reads panel event messages and records command results. Raw text is first parsed into an
 * EventsMessage. For Siren3000 messages, each user message event with code 801 has its command
 * identifier sent to the command executor, together with the panel id and the original message
 * text. A false result from the executor is logged, not thrown. Messages of any other protocol are
 * left unhandled.
 */
using LORRITOR.Bumblebee.Events;
using LORRITOR.Bumblebee.Events.EverGuard.Protocol.Events;
using WeR.Infrastructure;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Interfaces.Api;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Parsing.Usm
{
    public class EventMessageParserUsm : IEventMessageParserUsm
    {
        private readonly IFacadeCommandsExecutor _commandsExecutor;
        private readonly Logger _logger = new Logger(typeof(EventMessageParserUsm), WeRLogicalUnit.ItemProxy);

        public EventMessageParserUsm(IFacadeCommandsExecutor commandsExecutor)
        {
            _commandsExecutor = commandsExecutor;
        }
        public void HandleUsm(string eventText)
        {
            // The factory bag is disposed only after the parsed message has been handled, because
            // handling runs inside the using block.
            using (var MessageFactoryBag = new MessageFactoryBag())
            {
                var eventsMessage = MessageFactoryBag.CreateMessage(eventText);
                HandleUsm(eventsMessage);
            }
        }

        public void HandleUsm(EventsMessage eventsMessage)
        {
            if (eventsMessage.Header.Protocol == ProtocolType.Siren3000)
            {
                //filter Command result events
                foreach (var s in eventsMessage.Events.OfType<UserMessageEvent>().Where(o => o.EventCodeId == 801))
                {
                    // Invariant culture keeps the identifier text the same whatever the server's
                    // regional settings are.
                    var commandIdentifier = s.CommandIdentifier.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    SaveCommandResultToDb(eventsMessage, commandIdentifier);
                }
            }
        }
        [TryCatch]
        private void SaveCommandResultToDb(EventsMessage eventsMessage, string commandId)
        {
            if (!_commandsExecutor.SetCommandResult(eventsMessage.Header.PanelId, commandId, eventsMessage.Header.OriginalMessage))
            {
                _logger.ErrorWithoutException("SaveCommandResultToDb", eventsMessage.Header.PanelId, commandId, eventsMessage.Header.OriginalMessage, eventsMessage);
            }
        }
    }
}
