// Namespaces of LORRITOR.API.Service that the first commit imports but whose types no line of it uses.
namespace LORRITOR.API.Service.Facade { internal static class NamespaceMarker { } }
