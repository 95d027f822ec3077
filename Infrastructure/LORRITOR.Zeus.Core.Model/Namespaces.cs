// Namespaces of LORRITOR.Zeus.Core.Model that the first commit imports but whose types no line of it uses.
namespace LORRITOR.Zeus.Core.Model.Api { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Entities { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Common { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.PanelInformation.Device { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Models { internal static class NamespaceMarker { } }
