/*
 * Reads the account state an external system event belongs to, saves arm, panic and bit-wise
 * account states, and saves the event itself.
 */
namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// Keeps external system events and the account states they set.
    /// </summary>
    public interface IExternalSystemEventsDataAccess
    {
        IExternalSystemEventStates GetAccountStateForEvent(IExternalSystemEvent systemEvent);
        IExternalSystemEventStateAndPreferences GetAccountStateForEventWithPreferences(IExternalSystemEvent systemEvent);
        void SaveAccountArmState(IExternalSystemEventArm armEvent);
        void SaveAccountPanicState(IExternalSystemEventPanic panicEvent);
        void SaveAccountBitWiseState(IExternalSystemEvent systemEvent);
        /// <summary>
        /// Takes the parsed event, the id of its account state and the event's raw text.
        /// </summary>
        void SaveEvent(IExternalSystemEvent systemEvent, int accountStateId, string originalEvent);
    }
}
