// Types of WeR.Infrastructure.Interfaces.AdlEventModel that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    public interface IAdlCloseEventsValidator
    {
    }

    public interface IAdlEventHandlingNotifyExt
    {
    }
}
