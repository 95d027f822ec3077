// Namespaces of ElraRa (the framework's second name) that the first commit imports but whose types no line of it uses.
namespace ElraRa.Zeus.Core.BaseClasses.Attributes { internal static class NamespaceMarker { } }
