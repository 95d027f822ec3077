/*
 * Declares the start and end of a panel's out-of-home periods, and a check on whether to send the
 * out-of-home configuration command.
 */
namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Follows a resident's periods out of home.
    /// </summary>
    public interface IOutOfHomeHanlder
    {
        void HandleOutOfHomeStart(int panelId, int deviceNumber, DateTime panelTime, DateTime panelUtcTime, bool fromPanel, int timeSinceLeftHomeMinutes);
        /// <summary>
        /// The parameter order differs from HandleOutOfHomeStart: here fromPanel comes after the
        /// minutes, and a UTC offset is added.
        /// </summary>
        void HandleOutOfHomeEnd(int panelId, bool sendNotification, DateTime panelTime, DateTime panelUtcTime, int timeSinceLeftHomeMinutes, bool fromPanel, int offsetFromUtc);
        bool ShouldSendOutOfHomeConfigCommand(int panelId);
    }
}
