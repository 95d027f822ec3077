namespace ServiceBroker.Infrastructure.Configuration
{
    /// <summary>
    /// Whether a logic unit's broker end publishes or consumes.
    /// </summary>
    public enum ServiceBrokerConfigurationBrokerTypeEnum
    {
        Publisher,
        Consumer
    }
}
