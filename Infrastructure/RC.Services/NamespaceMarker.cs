// A namespace that first-commit files import and take nothing from.
namespace RC.Services { internal static class NamespaceMarker { } }
