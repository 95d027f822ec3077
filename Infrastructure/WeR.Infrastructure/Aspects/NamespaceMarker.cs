// A namespace that first-commit files import and take nothing from.
namespace WeR.Infrastructure.Aspects { internal static class NamespaceMarker { } }
