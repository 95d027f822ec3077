using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ServiceBroker.Infrastructure.Interfaces;

namespace BL.ServiceBroker.ServerMessage
{
    /// <summary>
    /// A server message as it travels on a broker queue: JSON naming the concrete type of the message, its payload
    /// and every interface-typed member, so that the listener rebuilds the same objects. Only this program's own types
    /// (and arrays or generic collections of them) are rebuilt from a name.
    /// </summary>
    public static class ServerMessageSerializer
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new ProgramTypesBinder()
        };

        public static string Serialize(IServerMessage serverMessage) =>
            JsonConvert.SerializeObject(serverMessage, typeof(IServerMessage), Settings);

        public static IServerMessage Deserialize(string body) =>
            JsonConvert.DeserializeObject<IServerMessage>(body, Settings);

        /// <summary>Binds a type name only to a type of this program, or an array or generic type of such types and built-in values.</summary>
        private sealed class ProgramTypesBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                return IsProgramType(type) ? type : throw new JsonSerializationException($"'{typeName}, {assemblyName}' is not a type of this program");
            }

            private static bool IsProgramType(Type type) =>
                type.IsArray ? IsProgramType(type.GetElementType())
                : type.IsGenericType && !type.IsGenericTypeDefinition && type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic"
                    ? Array.TrueForAll(type.GetGenericArguments(), o => o.IsPrimitive || o == typeof(string) || IsProgramType(o))
                    : type.Assembly == typeof(ServerMessageSerializer).Assembly;
        }
    }
}
