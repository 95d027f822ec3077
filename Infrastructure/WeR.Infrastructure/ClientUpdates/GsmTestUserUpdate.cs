/*
 * An immutable UserUpdate carrying a test sequence id and an RSSI level, both stored as given
 * without checks.
 */
namespace WeR.Infrastructure.ClientUpdates
{
    public class GsmTestUserUpdate : UserUpdate
    {
        public GsmTestUserUpdate(string eventName, int panelId, int testSequenceId, int rssiLevel)
            : base(eventName, panelId)
        {
            TestSequenceId = testSequenceId;
            RssiLevel = rssiLevel;
        }

        public int TestSequenceId { get; }
        public int RssiLevel { get; }
    }
}
