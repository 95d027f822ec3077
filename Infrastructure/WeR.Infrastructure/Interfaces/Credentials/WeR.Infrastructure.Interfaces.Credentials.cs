// Types of WeR.Infrastructure.Interfaces.Credentials that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Credentials
{
    public interface ICredentialsValidator
    {
    }
}
