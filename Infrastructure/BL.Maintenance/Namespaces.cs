// Namespaces of BL.Maintenance that the first commit imports but whose types no line of it uses.
namespace BL.Maintenance.BackOffice { internal static class NamespaceMarker { } }
namespace BL.Maintenance.Ftp { internal static class NamespaceMarker { } }
namespace BL.Maintenance.PushConfig { internal static class NamespaceMarker { } }
namespace BL.Maintenance.Timer.Jobs.Base { internal static class NamespaceMarker { } }
namespace BL.Maintenance.Timer.Jobs.Maintenance { internal static class NamespaceMarker { } }
namespace BL.Maintenance.Validation { internal static class NamespaceMarker { } }
