// The namespace BL.Parsing.Infra that the Zeus-BL parsers import; no line uses a type of it.
namespace BL.Parsing.Infra { internal static class NamespaceMarker { } }
