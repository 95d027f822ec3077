// Types of WeR.Infrastructure.Interfaces.Alerts that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Alerts
{
    public interface IAlertAccountDetails
    {
    }

    public interface IAlertCloseReason
    {
    }
}
