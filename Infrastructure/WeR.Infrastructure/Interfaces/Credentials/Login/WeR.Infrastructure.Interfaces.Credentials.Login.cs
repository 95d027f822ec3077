// Types of WeR.Infrastructure.Interfaces.Credentials.Login that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Credentials.Login
{
    public interface ILoginResultExt
    {
    }
}
