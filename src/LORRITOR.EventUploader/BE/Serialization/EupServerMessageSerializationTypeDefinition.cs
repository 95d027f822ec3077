/*
 * Registers one server message type for serialization,
 * EupSubscriberManagerInternalServerMessagePayload; each call returns a new single-item list.
 */
using System.Collections.Generic;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Extentions;

namespace LORRITOR.EventUploader.BE.Serialization
{
    public class EupServerMessageSerializationTypeDefinition : IServerMessageSerializationTypeDefinition
    {
        public IEnumerable<ServerMessageTypes> GetMessageTypes()
        {
            return new List<ServerMessageTypes>() { ServerMessageTypes.EupSubscriberManagerInternalServerMessagePayload };
        } 
    }
}
