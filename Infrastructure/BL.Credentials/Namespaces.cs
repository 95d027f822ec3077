// Namespaces of BL.Credentials that the first commit imports but whose types no line of it uses.
namespace BL.Credentials.Login { internal static class NamespaceMarker { } }
namespace BL.Credentials.Security { internal static class NamespaceMarker { } }
namespace BL.Credentials.Validations { internal static class NamespaceMarker { } }
