// Namespaces of BL.Notifications that the part's files import but whose types no line of it uses.
namespace BL.Notifications.ServicesInputModels.Events { internal static class NamespaceMarker { } }
namespace BL.Notifications.Push.Builder.Base { internal static class NamespaceMarker { } }
namespace BL.Notifications.Reception { internal static class NamespaceMarker { } }
namespace BL.Notifications.Extensions { internal static class NamespaceMarker { } }
namespace BL.Notifications.Enums { internal static class NamespaceMarker { } }
namespace BL.Notifications.AlertConsumerLogic { internal static class NamespaceMarker { } }
