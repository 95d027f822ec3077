using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Keeps an alert from the event uploader.
    /// </summary>
    public interface IAlertMsgEventUploaderFilter
    {
        bool IsFiltered(IAlertMsg alertMsg);
    }
}
