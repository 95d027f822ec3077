/*
 * Reads and writes the external-system state of panels through SqlDataAccess. SaveState upserts
 * one row per panel and state type, and the three public save methods choose the type and value.
 * SaveEvent appends to a log of events. The reads build their results from IocManager-resolved
 * objects filled from the first row. The preferences read combines four things into one row: the
 * event type's state, the panel's "Arm" state, the panel's preferences (with defaults), and
 * whether an event of that type was logged since the arm state last changed.
 */
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace WeR.DataAccess.ADL
{
    /// <summary>
    /// The external systems' events of panels and the states they set: a state per panel and kind (the event type's
    /// name, "Arm" or "Panic"), the preferences per panel and event type (by default: notify, more than once a state: an
    /// event of the type sent since the arm state last changed).
    /// </summary>
    public class KafkaEventsDataAccess : IExternalSystemEventsDataAccess
    {
        /// <summary>
        /// When the query yields null, meaning no state row for this panel and event type, a
        /// freshly resolved, unfilled state is returned instead of null.
        /// </summary>
        public IExternalSystemEventStates GetAccountStateForEvent(IExternalSystemEvent systemEvent) =>
            SqlDataAccess.QueryFirst("SELECT StateValue, StateLatestTime FROM ExternalSystemAccountStates WHERE PanelId = @PanelId AND StateType = @StateType", r =>
            {
                var state = IocManager.Instance.Resolve<IExternalSystemEventStates>();
                state.StateValue = r.Value<string>("StateValue");
                state.StateLatestTime = r.Value<System.DateTime?>("StateLatestTime");
                return state;
            }, ("PanelId", systemEvent.PanelId), ("StateType", systemEvent.EventType.ToString())) ?? IocManager.Instance.Resolve<IExternalSystemEventStates>();

        /// <summary>
        /// Selecting from the one-row derived table k makes the query yield a row even when the
        /// panel has no state, arm or preference rows; the LEFT JOINs then give NULLs.
        /// IsSentPerState is true if a logged event of this type is at or after the arm time, or if
        /// any such event exists when there is no arm time. Example: arm changed at 10:00 and an
        /// event was logged at 10:05, so the result is true. With only a 09:55 event, the result is
        /// false.
        /// </summary>
        public IExternalSystemEventStateAndPreferences GetAccountStateForEventWithPreferences(IExternalSystemEvent systemEvent) =>
            SqlDataAccess.QueryFirst(
                "SELECT s.Id, arm.StateValue AS ArmStateValue, arm.StateLatestTime AS ArmStateLatestTime, " +
                "COALESCE(p.IsSendNotification, true) AS IsSendNotification, COALESCE(p.IsSendOncePerState, false) AS IsSendOncePerState, " +
                "EXISTS (SELECT 1 FROM ExternalSystemEvents e WHERE e.PanelId = k.PanelId AND e.EventType = @StateType " +
                "AND (arm.StateLatestTime IS NULL OR e.EventUtcDate >= arm.StateLatestTime)) AS IsSentPerState " +
                "FROM (SELECT @PanelId AS PanelId) k " +
                "LEFT JOIN ExternalSystemAccountStates s ON s.PanelId = k.PanelId AND s.StateType = @StateType " +
                "LEFT JOIN ExternalSystemAccountStates arm ON arm.PanelId = k.PanelId AND arm.StateType = 'Arm' " +
                "LEFT JOIN ExternalSystemEventPreferences p ON p.PanelId = k.PanelId AND p.EventType = @StateType", r =>
                {
                    var state = IocManager.Instance.Resolve<IExternalSystemEventStateAndPreferences>();
                    // Id of the event type's state row; it is NULL in SQL when the panel has no
                    // such row.
                    state.AccountStateId = r.Value<int>("Id");
                    state.ArmStateValue = r.Value<string>("ArmStateValue");
                    state.ArmStateLatestTime = r.Value<System.DateTime?>("ArmStateLatestTime");
                    // Defaults from the COALESCE apply when no preference row exists: notify, and
                    // not just once per state.
                    state.IsSendNotification = r.Value<bool>("IsSendNotification");
                    state.IsSendOncePerState = r.Value<bool>("IsSendOncePerState");
                    state.IsSentPerState = r.Value<bool>("IsSentPerState");
                    return state;
                }, ("PanelId", systemEvent.PanelId), ("StateType", systemEvent.EventType.ToString()));

        /// <summary>
        /// The literal "Arm" is the state type that the preferences query joins on to find the arm
        /// time.
        /// </summary>
        public void SaveAccountArmState(IExternalSystemEventArm armEvent) => SaveState(armEvent, "Arm", armEvent.ArmyType.ToString());

        public void SaveAccountPanicState(IExternalSystemEventPanic panicEvent) => SaveState(panicEvent, "Panic", panicEvent.PanicType.ToString());

        /// <summary>
        /// The state type is the event type's name, so this writes the row that
        /// GetAccountStateForEvent reads. The value is null when BitValue is null.
        /// </summary>
        public void SaveAccountBitWiseState(IExternalSystemEvent systemEvent) => SaveState(systemEvent, systemEvent.EventType.ToString(), systemEvent.BitValue?.ToString());

        /// <summary>
        /// Adds a new row on every call. Its EventType and EventUtcDate are what the IsSentPerState
        /// check compares.
        /// </summary>
        public void SaveEvent(IExternalSystemEvent systemEvent, int accountStateId, string originalEvent) =>
            SqlDataAccess.Execute("INSERT INTO ExternalSystemEvents (PanelId, AccountStateId, EventType, EventUtcDate, OriginalEvent) " +
                "VALUES (@PanelId, @AccountStateId, @EventType, @EventUtcDate, @OriginalEvent)",
                ("PanelId", systemEvent.PanelId), ("AccountStateId", accountStateId), ("EventType", systemEvent.EventType.ToString()),
                ("EventUtcDate", systemEvent.EventUtcDate), ("OriginalEvent", originalEvent));

        /// <summary>
        /// The conflict clause keeps one row per PanelId and StateType. A later save replaces the
        /// value and sets the time to this event's EventUtcDate, whatever the earlier time was.
        /// </summary>
        private static void SaveState(IExternalSystemEvent systemEvent, string stateType, string value) =>
            SqlDataAccess.Execute("INSERT INTO ExternalSystemAccountStates (PanelId, StateType, StateValue, StateLatestTime) VALUES (@PanelId, @StateType, @StateValue, @StateLatestTime) " +
                "ON CONFLICT (PanelId, StateType) DO UPDATE SET StateValue = EXCLUDED.StateValue, StateLatestTime = EXCLUDED.StateLatestTime",
                ("PanelId", systemEvent.PanelId), ("StateType", stateType), ("StateValue", value), ("StateLatestTime", systemEvent.EventUtcDate));
    }
}
