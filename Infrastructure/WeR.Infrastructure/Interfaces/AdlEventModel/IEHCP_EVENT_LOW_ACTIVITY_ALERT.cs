using WeR.Infrastructure.Interfaces.Reports;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A resident's activity was low; carries the report of the rules that fired.
    /// </summary>
    public interface IEHCP_EVENT_LOW_ACTIVITY_ALERT : IEHCP_EVENT_MESSAGE
    {
        IResidentLowActivityReport ActivityInfoReport { get; set; }
    }
}
