using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Interfaces;

namespace BL.ServiceBroker.ServerMessage
{
    /// <summary>
    /// A server message as it travels on a broker queue: JSON naming the concrete type of the message, its payload
    /// and every interface-typed member, so that the listener rebuilds the same objects.
    /// </summary>
    public static class ServerMessageSerializer
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto
        };

        public static string Serialize(IServerMessage serverMessage) =>
            JsonConvert.SerializeObject(serverMessage, typeof(IServerMessage), Settings);

        public static IServerMessage Deserialize(string body) =>
            JsonConvert.DeserializeObject<IServerMessage>(body, Settings);
    }
}
