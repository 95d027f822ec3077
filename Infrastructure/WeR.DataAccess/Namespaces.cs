// Namespaces of WeR.DataAccess that the first commit imports but whose types no line of it uses.
namespace WeR.DataAccess.ADLApiDA { internal static class NamespaceMarker { } }
namespace WeR.DataAccess.ADLExpressDA { internal static class NamespaceMarker { } }
namespace WeR.DataAccess.ADLHelpers { internal static class NamespaceMarker { } }
namespace WeR.DataAccess.ADLReportDA { internal static class NamespaceMarker { } }
namespace WeR.DataAccess.BatchFileManagement { internal static class NamespaceMarker { } }
namespace WeR.DataAccess.Caching { internal static class NamespaceMarker { } }
namespace WeR.DataAccess.Infra { internal static class NamespaceMarker { } }
namespace WeR.DataAccess.Maintenance { internal static class NamespaceMarker { } }
