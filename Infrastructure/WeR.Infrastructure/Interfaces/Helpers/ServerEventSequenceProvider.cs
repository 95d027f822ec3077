using System;
using WeR.Infrastructure.Interfaces.Helpers;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    public class ServerEventSequenceProvider : IServerEventSequenceProvider
    {
        /// <summary>The sequence of an event at the UTC time: later events have greater sequences.</summary>
        public long GetSequence(DateTime utcTime) => utcTime.Ticks;
    }
}
