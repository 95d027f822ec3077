namespace ServiceBroker.Infrastructure.Interfaces.Managment
{
    // Named only by CoreIocInstaller's registrations: the broker connection's settings. The in-process broker
    // (stubs/Broker) needs no connection, exchanges or connection management.

    public interface IConnectionFactoryConfiguration
    {
    }

    public interface IExchangeDlxConfiguration
    {
    }

    public interface IExchangePubConfiguration
    {
    }

    public interface IExchangeSubConfiguration
    {
    }

    public interface IPaganiniConnectionManagmentParameters
    {
    }
}
