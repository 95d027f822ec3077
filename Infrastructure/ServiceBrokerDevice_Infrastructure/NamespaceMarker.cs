// A namespace that first-commit files import and take nothing from.
namespace ServiceBrokerDevice_Infrastructure { internal static class NamespaceMarker { } }
