// Types of WeR.Infrastructure.Sms that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Sms
{
    public interface ICustomSmsProviderLoader
    {
    }

    public interface ICustomSmsSender
    {
    }

    public interface ISmppSmsSender
    {
    }
}
