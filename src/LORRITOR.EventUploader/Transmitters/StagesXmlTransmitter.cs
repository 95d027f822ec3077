/*
 * Transmitter that sends nothing. Transmit ignores its arguments and always reports success.
 */
using LORRITOR.EventUploader.Common.Interfaces;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Transmitters
{
    public class StagesXmlTransmitter : ITransmitter<string>
	{
        public int SubscriberId { get; set; }

        public bool IsHeartbeatTransmitter { get; set; }

        public bool Transmit(string serializedMessage, ConcurrentDictionary<string, object> state)
        {
            return true;
        }
	}
}
