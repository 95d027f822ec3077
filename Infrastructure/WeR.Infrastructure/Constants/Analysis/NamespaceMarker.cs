// A namespace that first-commit files import and take nothing from.
namespace WeR.Infrastructure.Constants.Analysis { internal static class NamespaceMarker { } }
