/*
 * Adds nothing to UserUpdate; its type alone tells this update apart.
 */
namespace WeR.Infrastructure.ClientUpdates
{
    public class TestModeEndUserUpdate : UserUpdate
    {
        public TestModeEndUserUpdate(string eventName, int panelId)
            : base(eventName, panelId)
        {
        }
    }
}
