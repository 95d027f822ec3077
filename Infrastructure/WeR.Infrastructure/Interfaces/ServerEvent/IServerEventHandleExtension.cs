using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// Handles server events of some types before they go on to the alert handler.
    /// </summary>
    public interface IServerEventHandleExtension
    {
        bool ShouldRun(ServerEventTypesEnum eventType);

        /// <summary>
        /// Handles the event; true when it needs no alert.
        /// </summary>
        bool HandleServerMessage(IServerEvent serverEvent, string serializedEvent);
    }
}
