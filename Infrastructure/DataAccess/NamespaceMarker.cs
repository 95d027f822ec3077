// A namespace that first-commit files import and take nothing from.
namespace DataAccess { internal static class NamespaceMarker { } }
