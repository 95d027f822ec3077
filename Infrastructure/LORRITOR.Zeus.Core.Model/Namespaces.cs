// Namespaces of LORRITOR.Zeus.Core.Model that the first commit imports but whose types no line of it uses.
namespace LORRITOR.Zeus.Core.Model.Api { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Card { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Cards { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Code { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Entities { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.LocationMap { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Monitoring { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Service { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Users { internal static class NamespaceMarker { } }

// Types that the first commit imports with `using static` but whose members no line of it uses.
namespace LORRITOR.Zeus.Core.Model.Enums { public static class AdlEventModelEnums { } }
namespace LORRITOR.Zeus.Core.Model.Common { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.PanelInformation.Device { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Models { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Notification { internal static class NamespaceMarker { } }
namespace LORRITOR.Zeus.Core.Model.Extensions { internal static class NamespaceMarker { } }
