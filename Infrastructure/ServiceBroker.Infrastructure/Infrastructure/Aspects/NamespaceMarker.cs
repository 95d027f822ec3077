// A namespace that first-commit files import and take nothing from.
namespace ServiceBroker.Infrastructure.Infrastructure.Aspects { internal static class NamespaceMarker { } }
