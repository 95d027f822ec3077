// Stand-in for PostSharp (not served here): the namespaces that the code imports. Nothing weaves aspects;
// the attributes only mark the code.
namespace PostSharp { internal static class NamespaceMarker { } }
namespace PostSharp.Aspects { internal static class NamespaceMarker { } }
namespace PostSharp.Aspects.Advices { internal static class NamespaceMarker { } }
namespace PostSharp.Constraints { internal static class NamespaceMarker { } }
namespace PostSharp.Extensibility { internal static class NamespaceMarker { } }
namespace PostSharp.Patterns.Aspects { internal static class NamespaceMarker { } }
namespace PostSharp.Patterns.Contracts { internal static class NamespaceMarker { } }
namespace PostSharp.Patterns.Threading { internal static class NamespaceMarker { } }
namespace PostSharp.Reflection { internal static class NamespaceMarker { } }
namespace PostSharp.Serialization { internal static class NamespaceMarker { } }
