using System.Collections.Generic;
using ServiceBroker.Infrastructure.Enums;

namespace ServiceBroker.Infrastructure.Interfaces.Extentions
{
    /// <summary>
    /// The message types whose payloads travel serialized with their own type.
    /// </summary>
    public interface IServerMessageSerializationTypeDefinition
    {
        IEnumerable<ServerMessageTypes> GetMessageTypes();
    }
}
