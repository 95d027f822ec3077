using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Extensions
{
    /// <summary>
    /// Tells whether an event is kept from the alert handler.
    /// </summary>
    public interface IEventToAlertHandlerFilter
    {
        bool IsNeedToFilter(IAlertMsg alertMsg);
    }
}
