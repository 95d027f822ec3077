// A namespace that first-commit files import and take nothing from.
namespace RC.Infrastructure { internal static class NamespaceMarker { } }
