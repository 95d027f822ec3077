// Namespaces of ServiceBroker.Infrastructure that the first commit imports but whose types no line of it uses.
namespace ServiceBroker.Infrastructure.Implementation { internal static class NamespaceMarker { } }
namespace ServiceBroker.Infrastructure.Implementation.ServerMessages { internal static class NamespaceMarker { } }
namespace ServiceBroker.Infrastructure.Implementation.ServerMessages.Payloads { internal static class NamespaceMarker { } }
namespace ServiceBroker.Infrastructure.Payload { internal static class NamespaceMarker { } }
namespace ServiceBroker.Infrastructure.Logger { internal static class NamespaceMarker { } }
namespace ServiceBroker.Infrastructure.Interfaces.Routing { internal static class NamespaceMarker { } }
namespace ServiceBroker.Infrastructure.Dto.Exceptions { internal static class NamespaceMarker { } }
