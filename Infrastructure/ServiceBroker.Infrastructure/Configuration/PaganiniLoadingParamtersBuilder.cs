/*
 * Builds the loading parameters for a publisher or consumer by copying the three given identifiers
 * into a new object, which is not otherwise checked.
 */
using ServiceBroker.Infrastructure.Dto;

namespace ServiceBroker.Infrastructure.Configuration
{
    public static class PaganiniLoadingParamtersBuilder
    {
        public static PaganiniLoadingParamters Build(string moduleIdentifier, string serviceIdentifier, string serviceName) =>
            new PaganiniLoadingParamters
            {
                ModuleIdentifier = moduleIdentifier,
                ServiceIdentifier = serviceIdentifier,
                ServiceName = serviceName
            };
    }
}
