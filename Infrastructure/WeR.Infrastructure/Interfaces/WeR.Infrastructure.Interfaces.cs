// Types of WeR.Infrastructure.Interfaces that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces
{
    public interface IAntiXssPolicy
    {
    }
}
