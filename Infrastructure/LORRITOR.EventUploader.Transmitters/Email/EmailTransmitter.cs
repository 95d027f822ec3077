using LORRITOR.EventUploader.Common.Interfaces;
using System;
using System.Collections.Concurrent;

namespace LORRITOR.EventUploader.Transmitters.Email
{
    public class EmailTransmitter : ITransmitter<string>
    {
        public int SubscriberId { get; set; }
        public bool IsHeartbeatTransmitter { get; set; }
        public bool Transmit(string serializedMessage, ConcurrentDictionary<string, object> state) => throw new NotImplementedException();
    }
}
