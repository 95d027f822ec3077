using WeR.Infrastructure.ClientUpdates;

namespace BL.Notifications.Duplex
{
    /// <summary>
    /// Hands the panels' client updates to whoever listens (the clients' duplex channel).
    /// </summary>
    public class ClientUpdatesServiceEventsHelper
    {
        /// <summary>
        /// One instance for the whole process. Handlers stay attached until they are removed.
        /// </summary>
        public static ClientUpdatesServiceEventsHelper Instance { get; } = new ClientUpdatesServiceEventsHelper();

        public event EventHandler<UserUpdate> UserUpdateArrived;

        public void UpdateArrived(UserUpdate update)
        {
            // With no subscribers the update is dropped. Handlers run synchronously on the
            // caller's thread.
            UserUpdateArrived?.Invoke(this, update);
        }
    }
}
