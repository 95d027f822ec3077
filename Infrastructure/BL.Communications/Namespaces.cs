// Namespaces of BL.Communications that the first commit imports but whose types no line of it uses.
namespace BL.Communications.CommandMessageConsumer { internal static class NamespaceMarker { } }
namespace BL.Communications.ConnectionHandling { internal static class NamespaceMarker { } }
namespace BL.Communications.Panel { internal static class NamespaceMarker { } }
namespace BL.Communications.Timer { internal static class NamespaceMarker { } }
