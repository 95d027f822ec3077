using LORRITOR.Zeus.Core.Model.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The logical events (alert groups) of alerts.
    /// </summary>
    public interface ILogicalEvents
    {
        IDictionary<int, AlertTypes> NumericConvertToAlertTypesList { get; }
        IEnumerable<int> GetCpUsrTblLogicalEvent(IAlertMsg alertMsg);
    }
}
