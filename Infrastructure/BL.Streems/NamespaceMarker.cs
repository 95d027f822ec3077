// A namespace that first-commit files import and take nothing from.
namespace BL.Streems { internal static class NamespaceMarker { } }
