// Namespaces of BL.ServiceBroker that the first commit imports but whose types no line of it uses.
namespace BL.ServiceBroker.ServerMessage.Payload.Eup { internal static class NamespaceMarker { } }
