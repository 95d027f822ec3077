// BL namespaces that src/BL.Notifications imports but whose types no line of it uses.
namespace BL.Services.Alerts { internal static class NamespaceMarker { } }
namespace BL.Repository.Interfaces.Services.SMS_Flow { internal static class NamespaceMarker { } }
namespace BL.Model.SystemCore { internal static class NamespaceMarker { } }
namespace BL.Model.Enums { internal static class NamespaceMarker { } }
namespace BL.Infrastructure.Logging.Extentions { internal static class NamespaceMarker { } }
namespace BL.GSM.Routing.Managers { internal static class NamespaceMarker { } }
namespace BL.Cache { internal static class NamespaceMarker { } }
