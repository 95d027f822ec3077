/*
 * An immutable UserUpdate carrying a start trigger and a time limit, both plain ints stored as
 * given without checks.
 */
namespace WeR.Infrastructure.ClientUpdates
{
    public class TestModeStartUserUpdate : UserUpdate
    {
        public TestModeStartUserUpdate(string eventName, int panelId, int startTrigger, int timeLimit)
            : base(eventName, panelId)
        {
            StartTrigger = startTrigger;
            TimeLimit = timeLimit;
        }

        public int StartTrigger { get; }
        public int TimeLimit { get; }
    }
}
