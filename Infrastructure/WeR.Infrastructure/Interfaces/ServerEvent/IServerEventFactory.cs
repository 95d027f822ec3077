using WeR.Infrastructure.Enums.Adl;

namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// Creates server events by type.
    /// </summary>
    public interface IServerEventFactory
    {
        /// <summary>
        /// A new event of the type, its common data copied from the given event when one is given.
        /// </summary>
        IServerEvent CreateServerEvent(ServerEventTypesEnum eventTypeEnum, IServerEvent serverEvent = null);
    }
}
