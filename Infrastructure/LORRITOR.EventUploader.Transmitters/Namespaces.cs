// Namespaces of LORRITOR.EventUploader.Transmitters that the first commit imports but whose types no line of it uses.
namespace LORRITOR.EventUploader.Transmitters.Email { internal static class NamespaceMarker { } }
