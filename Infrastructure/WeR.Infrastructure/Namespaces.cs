// Namespaces of WeR.Infrastructure that the first commit imports but whose types no line of it uses.
namespace WeR.Infrastructure.Dto.Api { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Dto.ApiZeus { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Entities.Models { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Entities.Models.Panel { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Entities.Models.Policies.Rules { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Entities.Models.Task { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Interfaces.Policies.Rules { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Model { internal static class NamespaceMarker { } }
namespace WeR.Infrastructure.Shared.Configurations { internal static class NamespaceMarker { } }
