// Types of WeR.Infrastructure.Interfaces.Notification.Filter that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Notification.Filter
{
    public interface IPanelSearchFilter
    {
    }

    public interface IRangeFilter
    {
    }
}
