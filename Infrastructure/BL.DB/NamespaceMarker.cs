// A namespace that first-commit files import and take nothing from.
namespace BL.DB { internal static class NamespaceMarker { } }
