/*
 * A panic alarm event that adds a panic type and a radio percentage to the inherited device
 * fields.
 */
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A panic alarm.
    /// </summary>
    public interface IEHCP_PANIC_ALARM : IEHCP_EVENT_MESSAGE
    {
        PanicType alertPanicType { get; set; }
        int rssRadioPercentage { get; set; }
    }
}
