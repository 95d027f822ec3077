// Namespaces of LORRITOR.Bumblebee.Events that the first commit imports but whose types no line of it uses.
namespace LORRITOR.Bumblebee.Events.DevicePairedStatus { internal static class NamespaceMarker { } }
namespace LORRITOR.Bumblebee.Events.MobileApplicationStatus { internal static class NamespaceMarker { } }
namespace LORRITOR.Bumblebee.Events.Parsing.Items { internal static class NamespaceMarker { } }
namespace LORRITOR.Bumblebee.Events.Presence.PolicyInstance.Adl.Rules { internal static class NamespaceMarker { } }
