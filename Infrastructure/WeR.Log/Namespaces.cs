// Namespaces of WeR.Log that the first commit imports but whose types no line of it uses.
namespace WeR.Log.NLogLogger { internal static class NamespaceMarker { } }
