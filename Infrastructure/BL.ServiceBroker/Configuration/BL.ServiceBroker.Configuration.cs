using ServiceBroker.Infrastructure.Interfaces.Managment;

namespace BL.ServiceBroker.Configuration
{
    // Named only by CoreIocInstaller's registrations: the broker connection's settings. The in-process broker
    // (stubs/Broker) needs no connection, exchanges or connection management.

    public class ConnectionFactoryConfiguration : IConnectionFactoryConfiguration
    {
    }

    /// <summary>
    /// Like the connection settings, these exchange and management types have no members, as the
    /// in-process broker reads none.
    /// </summary>
    public class ExchangeDlxConfiguration : IExchangeDlxConfiguration
    {
    }

    public class ExchangePubConfiguration : IExchangePubConfiguration
    {
    }

    public class ExchangeSubConfiguration : IExchangeSubConfiguration
    {
    }

    public class PaganiniConnectionManagmentParameters : IPaganiniConnectionManagmentParameters
    {
    }
}
