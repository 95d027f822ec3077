// Namespaces of LORRITOR.Zeus outside its core model that the first commit imports but whose types no line of it uses.
namespace LORRITOR.Zeus.MetaData.Model { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Internal.Implementations.Basic { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Common.Extensions { internal static class NamespaceMarker { } }
